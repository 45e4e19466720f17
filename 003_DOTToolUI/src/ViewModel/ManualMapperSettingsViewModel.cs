/*
 * Edits the manual mapper settings, which pair a source element type and up to eight source
 * parameters with a destination element type and up to eight destination parameters. The combo box
 * lists come from static dictionaries that must be filled before the constructor runs. Each
 * selection handler rebuilds those lists from the current `_data`. The Link/Host radio choice
 * decides which source dictionary is used. OK checks that both element types are chosen, then
 * stores `_data` on the link or host model, publishes both models and closes the dialog.
 */
using GalriDor.Common;
using System.Collections.Generic;
using System.Linq;
using static GalriDor.Common.UI_Common;

namespace GalriDor.ViewModel
{
    public class ManualMapperSettingsViewModel : ConfigViewModelBase<Structure>
    {
        private MainWindowViewModel _mainVM;
        public MainWindow _mainWindow;
        /// <summary>
        /// Source element types mapped to their parameter names, read when the Host radio is
        /// selected; `_dicSrcLinkedElementColl` plays the same role for the Link radio.
        /// </summary>
        public static Dictionary<string, List<string>> _dicSrcHostElementColl;
        public static Dictionary<string, List<string>> _dicSrcLinkedElementColl;
        /// <summary>
        /// Destination element types mapped to an int-keyed set of parameter lists; only the first
        /// inner entry's list is ever read here.
        /// </summary>
        public static Dictionary<string, Dictionary<int, List<string>>> _dicElementColl;
        /// <summary>
        /// Static, so it must be set before the view model is built; it decides which radio starts
        /// selected.
        /// </summary>
        public static bool _linkModelAvailable;
        private List<string> _sourceElementTypeCollection;
        private List<string> _destinationElementTypeCollection;
        private List<string> _cmbSrcParam;
        private List<string> _cmbDesParam;

        #region Constructors
        public ManualMapperSettingsViewModel(MainWindowViewModel mainVM, MainWindow mainWindow) : base("ManualMapperConfig")
        {
            _mainVM = mainVM;
            _mainWindow = mainWindow;
            // Both radios are written into `_data` here, which overrides any stored choice. With
            // `_linkModelAvailable` false, `radioHostModel` becomes true and the host dictionary
            // is used below.
            RadioLinkModel = _linkModelAvailable;
            RadioHostModel = !_linkModelAvailable;
            // Dereferences `_dicElementColl`, so that static field must be non-null by now or
            // construction throws.
            DestinationElementTypeCollection = SetComboBox(_dicElementColl.Keys.ToList());
            SetParameterComboBoxes(_data);
            _mainVM.Title = _mainWindow.Title = "Mapper Settings - DOT Tool";
            _mainWindow.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
        }
        #endregion

        #region Properties
        public bool LinkModelAvailable => _linkModelAvailable;
        public bool RadioLinkModel { get => _data.radioLinkModel; set { _data.radioLinkModel = value; RaisePropertyChanged(); } }
        public bool RadioHostModel { get => _data.radioHostModel; set { _data.radioHostModel = value; RaisePropertyChanged(); } }
        public bool RepeatMode { get => _data.RepeatMode; set { _data.RepeatMode = value; RaisePropertyChanged(); } }
        public List<string> SourceElementTypeCollection { get => _sourceElementTypeCollection; set { _sourceElementTypeCollection = value; RaisePropertyChanged("SourceElementTypeCollection"); } }
        public string SelectedSourceElementType { get => _data.SrcEleType ?? "None"; set { _data.SrcEleType = value; RaisePropertyChanged(); } }
        public List<string> DestinationElementTypeCollection { get => _destinationElementTypeCollection; set { _destinationElementTypeCollection = value; RaisePropertyChanged("DestinationElementTypeCollection"); } }
        public string SelectedDestinationElementType { get => _data.DestEleType ?? "None"; set { _data.DestEleType = value; RaisePropertyChanged(); } }
        public List<string> CmbSrcParam { get => _cmbSrcParam; set { _cmbSrcParam = value; RaisePropertyChanged("CmbSrcParam"); } }
        public List<string> CmbDesParam { get => _cmbDesParam; set { _cmbDesParam = value; RaisePropertyChanged("CmbDesParam"); } }
        /// <summary>
        /// "None" is the combo's placeholder: the setter stores it as null and the getter turns
        /// null back into "None", so "no parameter" is always null in `_data`.
        /// </summary>
        public string SrcParam1 { get => _data.SrcParam1 ?? "None"; set { _data.SrcParam1 = value == "None" ? null : value; RaisePropertyChanged(); } }
        public string SrcParam2 { get => _data.SrcParam2 ?? "None"; set { _data.SrcParam2 = value == "None" ? null : value; RaisePropertyChanged(); } }
        public string SrcParam3 { get => _data.SrcParam3 ?? "None"; set { _data.SrcParam3 = value == "None" ? null : value; RaisePropertyChanged(); } }
        public string SrcParam4 { get => _data.SrcParam4 ?? "None"; set { _data.SrcParam4 = value == "None" ? null : value; RaisePropertyChanged(); } }
        public string SrcParam5 { get => _data.SrcParam5 ?? "None"; set { _data.SrcParam5 = value == "None" ? null : value; RaisePropertyChanged(); } }
        public string SrcParam6 { get => _data.SrcParam6 ?? "None"; set { _data.SrcParam6 = value == "None" ? null : value; RaisePropertyChanged(); } }
        public string SrcParam7 { get => _data.SrcParam7 ?? "None"; set { _data.SrcParam7 = value == "None" ? null : value; RaisePropertyChanged(); } }
        public string SrcParam8 { get => _data.SrcParam8 ?? "None"; set { _data.SrcParam8 = value == "None" ? null : value; RaisePropertyChanged(); } }
        public string DesParam1 { get => _data.DesParam1 ?? "None"; set { _data.DesParam1 = value == "None" ? null : value; RaisePropertyChanged(); } }
        public string DesParam2 { get => _data.DesParam2 ?? "None"; set { _data.DesParam2 = value == "None" ? null : value; RaisePropertyChanged(); } }
        public string DesParam3 { get => _data.DesParam3 ?? "None"; set { _data.DesParam3 = value == "None" ? null : value; RaisePropertyChanged(); } }
        public string DesParam4 { get => _data.DesParam4 ?? "None"; set { _data.DesParam4 = value == "None" ? null : value; RaisePropertyChanged(); } }
        public string DesParam5 { get => _data.DesParam5 ?? "None"; set { _data.DesParam5 = value == "None" ? null : value; RaisePropertyChanged(); } }
        public string DesParam6 { get => _data.DesParam6 ?? "None"; set { _data.DesParam6 = value == "None" ? null : value; RaisePropertyChanged(); } }
        public string DesParam7 { get => _data.DesParam7 ?? "None"; set { _data.DesParam7 = value == "None" ? null : value; RaisePropertyChanged(); } }
        public string DesParam8 { get => _data.DesParam8 ?? "None"; set { _data.DesParam8 = value == "None" ? null : value; RaisePropertyChanged(); } }
        #endregion

        #region Methods
        private void SetParameterComboBoxes(Structure data)
        {
            // `radioHostModel` alone chooses the dictionary, so a state with neither radio set
            // falls through to the linked dictionary.
            var dicSrcElementColl = data.radioHostModel ? _dicSrcHostElementColl : _dicSrcLinkedElementColl;
            SourceElementTypeCollection = SetComboBox(dicSrcElementColl.Keys.ToList());
            // A null type is looked up as "None", because `Dictionary.TryGetValue` throws on a
            // null key. An unknown type yields an empty list rather than a failure.
            CmbSrcParam = SetComboBox(dicSrcElementColl.TryGetValue(data.SrcEleType ?? "None", out var srcParams) ? srcParams : new List<string>());
            // Takes the list of the first inner entry, whatever its int key. For example, a type
            // mapped to {3: ["Width","Height"]} gives ["Width","Height"]. A missing type or an
            // empty inner dictionary gives an empty list.
            CmbDesParam = SetComboBox(_dicElementColl.TryGetValue(data.DestEleType ?? "None", out var dicElementCollection) && dicElementCollection.Any() ? dicElementCollection.ElementAt(0).Value : new List<string>());
        }

        /// <summary>
        /// Reads `_data` rather than a parameter, so the radio bindings must already have written
        /// the new choice before this runs.
        /// </summary>
        public void LinkHost_CheckedChanged()
        {
            SetParameterComboBoxes(_data);
            EnableUpdateButton();
        }

        public void sourceElementCmbBx_SelectionChanged()
        {
            SetParameterComboBoxes(_data);
            EnableUpdateButton();
        }

        public void DestinationElementType_SelectionChanged()
        {
            SetParameterComboBoxes(_data);
            EnableUpdateButton();
        }

        public void CmbBoxSelectionChanged(string selectedItem) => EnableUpdateButton();
        public void ManualMapperLoaded() { }

        /// <summary>
        /// Runs with freshly loaded data, so the source and destination lists match the
        /// configuration that was just read.
        /// </summary>
        protected override void ConfigLoaded(Structure data)
        {
            SetParameterComboBoxes(data);
        }

        protected override List<Structure> ReadConfig(string filePath) => UICommonData.LoadConfig(filePath);

        /// <summary>
        /// Returns true when input is invalid, after showing the message. Callers stop on true. The
        /// getters map null to "None", so an unset type also fails.
        /// </summary>
        public override bool ErrorMessage()
        {
            if (SelectedSourceElementType == "None" || SelectedDestinationElementType == "None")
            {
                System.Windows.Forms.MessageBox.Show("Please Select the Source and Destination Element Types", "Message");
                return true;
            }
            return false;
        }

        protected override void OK(object parameter)
        {
            if (ErrorMessage())
                return;
            // Only the model matching the selected radio gets the new `_data`; the other keeps its
            // earlier data.
            if (RadioLinkModel)
                LinkModel.Data = _data;
            else
                HostModel.Data = _data;
            // Order is fixed: index 0 is the link model and index 1 is the host model.
            UICommonData.manualMapperSetting = new List<Structure> { LinkModel.Data, HostModel.Data };
            CommonData.CommonDataObj.IsRepeatMode = RepeatMode;
            // Setting `DialogResult` on a window shown with `ShowDialog` closes it and makes
            // `ShowDialog` return true.
            _mainWindow.DialogResult = true;
        }
        #endregion
    }
}

using Autodesk.Revit.DB;
using GalriDor.Common;
using GalriDor.Externalevent;
using DOT_Tool_Utils;
using System.Collections.Generic;
using System.Linq;
using static GalriDor.Common.UI_Common;

namespace GalriDor.ViewModel
{
    /// <summary>
    /// Settings for the Family Configurator, all held in _data: the host element type, up to six
    /// "Family - Type" choices, the placement mode and the corner and side options.
    /// </summary>
    public class FamilyConfiguratorViewModel : ConfigViewModelBase<Structure_FamilyConfigurator>
    {
        private MainWindowViewModel _mainVM;
        public MainWindow _mainWindow;
        /// <summary>
        /// Field initializers run before the base constructor, so these three queries of the active
        /// document finish before any config loading done by the base. An active document must be
        /// open.
        /// </summary>
        public Dictionary<string, List<FamilySymbol>> FamilyTypeSecurityDevice = GetFamilyTypes(ConstantData.SecurityDevice);
        public Dictionary<string, List<FamilySymbol>> FamilyTypeElectricalFixture = GetFamilyTypes(ConstantData.ElectricalFixture);
        public Dictionary<string, List<FamilySymbol>> FamilyTypeElectricalEquipment = GetFamilyTypes(ConstantData.ElectricalEquipment);
        private List<string> _hostModelElementTypeCollection;
        private List<string> _familyTypeCollection;

        #region Constructors
        public FamilyConfiguratorViewModel(MainWindowViewModel mainVM, MainWindow mainWindow) : base("FamilyConfiguratorConfig")
        {
            _mainVM = mainVM;
            _mainWindow = mainWindow;
            // These are the offered host types. SetFamilyTypes matches only these three names.
            HostModelElementTypeCollection = SetComboBox(new List<string> { ConstantData.SecurityDevice, ConstantData.ElectricalFixture, ConstantData.ElectricalEquipment });
            // Forces click-and-go on every open, overriding the stored choice.
            ClickandGoRadiobtn_Checked = true;
            // Reads the three dictionaries, which the field initializers have already filled.
            SetFamilyTypes(_data);
            _mainVM.Title = _mainWindow.Title = "Family Configurator - DOT Tool";
            _mainWindow.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
        }
        #endregion

        #region Properties
        public List<string> HostModelElementTypeCollection { get => _hostModelElementTypeCollection; set { _hostModelElementTypeCollection = value; RaisePropertyChanged("HostModelElementTypeCollection"); } }
        /// <summary>
        /// A null host type reads as "None", the value ErrorMessage rejects.
        /// </summary>
        public string SelectedHostModelElementType { get => _data.HostEleType ?? "None"; set { _data.HostEleType = value; RaisePropertyChanged(); } }
        public List<string> FamilyTypeCollection { get => _familyTypeCollection; set { _familyTypeCollection = value; RaisePropertyChanged("FamilyTypeCollection"); } }
        public bool ClickandGoRadiobtn_Checked { get => _data.RadioBtnClickaddGo; set { _data.RadioBtnClickaddGo = value; RaisePropertyChanged(); } }
        public bool DoorRadiobtn_Checked { get => _data.RadioBtnDoor; set { _data.RadioBtnDoor = value; RaisePropertyChanged(); } }
        public bool ValidationChxBox { get => _data.ValidationChxBox; set { _data.ValidationChxBox = value; RaisePropertyChanged(); } }
        public string SelectedValidationParam { get => _data.ValidationParam; set { _data.ValidationParam = value; RaisePropertyChanged(); } }
        public string DistanceFromRefText { get => _data.DistanceFromFeet; set { _data.DistanceFromFeet = value; RaisePropertyChanged(); } }
        public bool UpperLeft_Checked { get => _data.UpperLeftChxBox; set { _data.UpperLeftChxBox = value; RaisePropertyChanged(); } }
        public string SelectedUpperLeft { get => _data.UpperLeft; set { _data.UpperLeft = value; RaisePropertyChanged(); } }
        public bool UpperRight_Checked { get => _data.UpperRightChxBox; set { _data.UpperRightChxBox = value; RaisePropertyChanged(); } }
        public string SelectedUpperRight { get => _data.UpperRight; set { _data.UpperRight = value; RaisePropertyChanged(); } }
        public bool LeftSide_Checked { get => _data.LeftSideChxBox; set { _data.LeftSideChxBox = value; RaisePropertyChanged(); } }
        public string SelectedLeftSide { get => _data.LeftSide; set { _data.LeftSide = value; RaisePropertyChanged(); } }
        public bool RightSide_Checked { get => _data.RightSideChxBox; set { _data.RightSideChxBox = value; RaisePropertyChanged(); } }
        public string SelectedRightSide { get => _data.RightSide; set { _data.RightSide = value; RaisePropertyChanged(); } }
        public string FamilyTypeVal1 { get => _data.FamilyTypeVal1; set { _data.FamilyTypeVal1 = value; RaisePropertyChanged(); } }
        public string FamilyTypeVal2 { get => _data.FamilyTypeVal2; set { _data.FamilyTypeVal2 = value; RaisePropertyChanged(); } }
        public string FamilyTypeVal3 { get => _data.FamilyTypeVal3; set { _data.FamilyTypeVal3 = value; RaisePropertyChanged(); } }
        public string FamilyTypeVal4 { get => _data.FamilyTypeVal4; set { _data.FamilyTypeVal4 = value; RaisePropertyChanged(); } }
        public string FamilyTypeVal5 { get => _data.FamilyTypeVal5; set { _data.FamilyTypeVal5 = value; RaisePropertyChanged(); } }
        public string FamilyTypeVal6 { get => _data.FamilyTypeVal6; set { _data.FamilyTypeVal6 = value; RaisePropertyChanged(); } }
        /// <summary>
        /// Returns a new list on each read, always six entries in slot order. The helper's index
        /// 0..5 walks these entries, and any of them may be null.
        /// </summary>
        public IList<string> SelectedFamilyTypeValue => new List<string> { FamilyTypeVal1, FamilyTypeVal2, FamilyTypeVal3, FamilyTypeVal4, FamilyTypeVal5, FamilyTypeVal6 };
        #endregion

        #region Methods
        /// <summary>
        /// The family types of a category, by family name.
        /// </summary>
        private static Dictionary<string, List<FamilySymbol>> GetFamilyTypes(string categoryName)
        {
            // Collects every family type of the category in the active document and groups the
            // types by family name. For example, family "Camera" with types "A" and "B" becomes
            // key "Camera" holding two symbols. A category with no types gives an empty
            // dictionary.
            return new FilteredElementCollector(CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document).OfClass(typeof(FamilySymbol)).OfCategory((BuiltInCategory)ConstantData.GetCategoryId(categoryName))
                .Cast<FamilySymbol>().GroupBy(symbol => symbol.Family.Name).ToDictionary(family => family.Key, family => family.ToList());
        }

        /// <summary>
        /// "Family - Type" names of the chosen host model element type.
        /// </summary>
        private void SetFamilyTypes(Structure_FamilyConfigurator data)
        {
            // A host type that is null, or not one of the three constants, yields an empty list.
            var familyTypes = data.HostEleType == ConstantData.SecurityDevice ? FamilyTypeSecurityDevice : data.HostEleType == ConstantData.ElectricalFixture ? FamilyTypeElectricalFixture : data.HostEleType == ConstantData.ElectricalEquipment ? FamilyTypeElectricalEquipment : new Dictionary<string, List<FamilySymbol>>();
            // Joins with " - ", the separator the helper splits on, giving for example "Camera -
            // A".
            FamilyTypeCollection = familyTypes.SelectMany(family => family.Value.Select(symbol => family.Key + " - " + symbol.Name)).ToList();
        }

        public void HostModellementType_SelectionChanged()
        {
            SetFamilyTypes(_data);
            EnableUpdateButton();
        }

        public void ValidateCheckBox() => EnableUpdateButton();
        public void ValidateUnCheckBox() => EnableUpdateButton();
        public void ValidationParam_SelectionChanged() => EnableUpdateButton();
        public void RadioBtnClickandGo_Checked() => EnableUpdateButton();
        public void RadioBtnClickandGo_UnChecked() => EnableUpdateButton();
        public void RadioBtnDoorChecked() => EnableUpdateButton();
        public void RadioBtnDoorUnChecked() => EnableUpdateButton();
        public void UpperLeftChxBox_Checked() => EnableUpdateButton();
        public void UpperRightChxBox_Checked() => EnableUpdateButton();
        public void LeftSideChxBox_Checked() => EnableUpdateButton();
        public void RightSideChxBox_Checked() => EnableUpdateButton();
        /// <summary>
        /// Unchecking clears the paired selection to null. Unlike checking, it does not call
        /// EnableUpdateButton.
        /// </summary>
        public void UpperLeftChxBox_UnChecked() => SelectedUpperLeft = null;
        public void UpperRightChxBox_UnChecked() => SelectedUpperRight = null;
        public void LeftSideChxBox_UnChecked() => SelectedLeftSide = null;
        public void RightSideChxBox_UnChecked() => SelectedRightSide = null;
        public void CmbBoxSelectionChanged(string selectedItem) => EnableUpdateButton();
        public void Distance_textbox_TextChanged() => EnableUpdateButton();
        public void CreateNewConfigTextChanged() => TextChanged();

        public void FamilyCongifuratorLoaded() { }

        protected override void ConfigLoaded(Structure_FamilyConfigurator data)
        {
            SetFamilyTypes(data);
        }

        public override bool ErrorMessage()
        {
            // Shows a message and returns true when the settings cannot be used. Click-and-go
            // needs at least the first slot. Door mode needs a distance that parses as a double in
            // the current culture.
            if (SelectedHostModelElementType == "None" || (ClickandGoRadiobtn_Checked && FamilyTypeVal1 == null))
            {
                System.Windows.Forms.MessageBox.Show("Please Select a Host Model Element Type and its Family Types", "Message");
                return true;
            }
            if (DoorRadiobtn_Checked && !double.TryParse(DistanceFromRefText, out _))
            {
                System.Windows.Forms.MessageBox.Show("Please Mention the Distance from the Door", "Message");
                return true;
            }
            return false;
        }

        protected override void OK(object parameter)
        {
            if (ErrorMessage())
                return;
            // A new handler is created on each OK; the helper raises this one on Previous and
            // Next.
            UICommonData.eventHandlerWithFamily = new EventHandlerWithFamily();
            // Setting DialogResult closes the dialog.
            _mainWindow.DialogResult = true;
        }
        #endregion
    }
}

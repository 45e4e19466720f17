/*
 * Drives a WPF dialog for renumbering one parameter on Revit elements of a chosen category. The
 * user picks a category, an optional validation parameter and value, the parameter to number, a
 * start, an increment, a prefix and suffix, and a direction and sort order. The view calls the
 * public handler methods, which set bound properties, enable or disable panels and recount the
 * matching elements. Settings can be saved as XML files with a .config extension in a dedicated
 * folder, and loaded, updated or deleted from there. OK validates the input, turns the choices
 * into enums and a numbering list, stores the session in a static setting that RenumberLoaded
 * restores later, and closes the window with a true DialogResult.
 */
using EvtaRia;
using Autodesk.Revit.DB;
using GalriDor.Common;
using DOT_Tool_Utils;
using DOT_Tool_Utils.Extension;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;

namespace GalriDor.ViewModel
{
  /// <summary>
  /// View model for the renumber dialog. The string "NONE" stands for "nothing chosen" in every
  /// combo box, and every text box treats empty text the same way. Whenever settings are written to
  /// a file or to the shared setting, "NONE" and empty text are turned into null, and they are
  /// turned back when read.
  /// </summary>
  public class RenumberParameterViewModel : ViewModelBase
  {
    /// <summary>
    /// Shell view model whose title and size are set in DialogBoxWithMonitorSetup.
    /// </summary>
    private MainWindowViewModel _mainVM;
    /// <summary>
    /// Host window. OK sets its DialogResult and closes it, and CenterWindowOnScreen places it.
    /// </summary>
    public MainWindow _mainWindow;
    private bool _sortingFilterBorderEnable;
    private bool _createNewConfigBorder_Enable;
    private bool _direcPattnumPathBorder_Enable;
    private bool _chooseValidatationParamBorder_Enable;
    private bool _numberSettingBorder_Enable;
    private bool _zigZagbtnChecked;
    private bool _linearBtnChecked;
    private bool _clicktoGobtnChecked;
    private bool _cbxParamValue_Enable;
    private string _selectedValidationParam;
    /// <summary>
    /// Items of the validation parameter combo. It always starts with "NONE" because both
    /// DefaultConfigSettings and RemoveDuplicatesUsingList put it there.
    /// </summary>
    private List<string> _cmbValidationParam = new List<string>();
    private List<string> _cmbValidationParamValue = new List<string>();
    /// <summary>
    /// Parameter names for the selected category, taken from the first entry of _dicElementColl in
    /// CountMethod and in SetNumberingList.
    /// </summary>
    private List<string> _validationParamList = new List<string>();
    private string _selectedValidationParamValue;
    private string _selectedParameterToNum;
    private bool _viewRadiobtnChecked;
    private List<string> _destinationElementTypeCollection = new List<string>();
    private List<string> _selectExistConfigCollection = new List<string>();
    private string _selectedDestinationElementType;
    private List<string> _cmbExistingConfig = new List<string>();
    private string _lblCount;
    private Visibility _lblWarning_Visibility;
    private Brush _lblWarning_Foreground;
    private string _startingText;
    private string _incrementText;
    private string _prefixText;
    private string _suffixText;
    private string _previewText;
    private bool _xascendbtnChecked;
    private bool _xdescendbtnChecked;
    private bool _yascendbtnChecked;
    private bool _ydescendbtnChecked;
    private bool _createConfigCheckbox;
    private string _txtConfig;
    private bool _txtConfigEnable;
    private bool _cmbExistingConfigEnable;
    private string _selectedExistingConfig;
    private Visibility _lblConfigWarningVisibility;
    private bool _validationCheckboxIsChecked;
    private string _lblConfigWarning;
    private Brush _lblConfigWarningForeground;
    private bool _deletebtnEnable;
    private bool _saveBtnEnable;
    private bool _updateBtnEnable;
    /// <summary>
    /// In-memory copy of the current config file. CmbExistingConfig_SelectionChanged and
    /// SetConfigRenumberParameter replace it, and only its first entry is ever applied to the UI.
    /// </summary>
    private List<Structure_RenumberParameter> _listStrucData = new List<Structure_RenumberParameter>();
    private bool _noneRadiobtnChecked;
    private bool _selectionRadiobtnChecked;
    private bool _validationRadiobtnChecked;
    private bool _cbxValidateParamEnable;
    /// <summary>
    /// Element scope passed to CheckElementsCount. RadioBtnValidation_Checked sets Project and
    /// RadioView_Checked sets View. Until one of them runs, it keeps the enum's default value.
    /// </summary>
    public SelectionMethod SelectionMethod;
    /// <summary>
    /// Static, so every instance shares it. The key is the qualified category name and the value is
    /// a dictionary of int keys to string lists. Only the first inner entry is read: its list
    /// supplies the validation parameter names, and its key becomes the count of numbers that
    /// SetNumberingList generates.
    /// </summary>
    public static Dictionary<string, Dictionary<int, List<string>>> _dicElementColl;
    /// <summary>
    /// Static and shared. It maps a category name to a dictionary of parameter name to that
    /// parameter's values, and ValidationParam_SelectionChanged reads it to fill the value combo.
    /// </summary>
    public static Dictionary<string, Dictionary<string, List<string>>> _dicElementParameterValue;
    public DOT_Tool_Utils.Extension.HostElementType HostElementType;
    public DOT_Tool_Utils.Extension.HostElementType SelectedHostElement;
    public List<Element> selectedElements = new List<Element>();
    /// <summary>
    /// Folder name given to GetFolderPath. Every config read, write and delete in this class goes
    /// through it.
    /// </summary>
    public string RenumberFolderName = "RenumberParameterConfig";
    private const string _extension = ".config";
    public SelectionType SelectionType;
    /// <summary>
    /// Output fields that OK fills from the radio buttons and combos before the window closes.
    /// </summary>
    public Direction Direction = Direction.None;
    public SortingFilter SortingFilter = SortingFilter.Null;
    public bool ValidationNeeded;
    public string validationParam;
    public string validationValue;
    public string destinationParam;
    private int _allElementsCount;
    /// <summary>
    /// Count of zeros to pad with. CountLeadingZeros sets it from the typed start text, and
    /// SetNumberingList rewrites it for each number.
    /// </summary>
    public int leadingZeros;
    /// <summary>
    /// Parsed start value, which TryParse leaves at 0 when the text is not a number.
    /// </summary>
    public long startingNumber;
    public int incrementNumber;
    /// <summary>
    /// Character length of the typed start text. Numbers shorter than this are zero-padded up to
    /// it.
    /// </summary>
    public int totalLength;
    /// <summary>
    /// Finished labels, each made of prefix, padded number and suffix, one per element.
    /// SetNumberingList rebuilds it when OK runs.
    /// </summary>
    public List<string> numberingList = new List<string>();
    /// <summary>
    /// When true, ValidateCheckBox skips its message and clears the flag. Set while stored settings
    /// are pushed into the UI, so a restored checked box does not show a prompt as if the user had
    /// ticked it.
    /// </summary>
    private bool isBindingCBXValidationParam = false;

    /// <summary>
    /// Wires the four commands, sizes and centers the window, then applies defaults.
    /// DefaultConfigSettings must run last because it lists files from the config folder and fills
    /// the combos that the view binds to.
    /// </summary>
    public RenumberParameterViewModel(MainWindowViewModel mainVM, MainWindow mainWindow)
    {
      this._mainVM = mainVM;
      this._mainWindow = mainWindow;
      new LogWriter_Error();
      this.DeleteBtnCommand = new RelayCommand(this.DeleteConf);
      this.OKBtnCommand = new RelayCommand(this.OK);
      this.SaveBtnCommand = new RelayCommand(this.AddnewConfig);
      this.UpdateBtnCommand = new RelayCommand(this.UpdateConfig);
      this.DialogBoxWithMonitorSetup();
      this.DefaultConfigSettings();
    }

    public bool SortingFilterBorder_Enable
    {
      get => this._sortingFilterBorderEnable;
      set
      {
        this._sortingFilterBorderEnable = value;
        this.RaisePropertyChanged(nameof (SortingFilterBorder_Enable));
      }
    }

    public bool CreateNewConfigBorder_Enable
    {
      get => this._createNewConfigBorder_Enable;
      set
      {
        this._createNewConfigBorder_Enable = value;
        this.RaisePropertyChanged(nameof (CreateNewConfigBorder_Enable));
      }
    }

    public bool DirecPattnumPathBorder_Enable
    {
      get => this._direcPattnumPathBorder_Enable;
      set
      {
        this._direcPattnumPathBorder_Enable = value;
        this.RaisePropertyChanged(nameof (DirecPattnumPathBorder_Enable));
      }
    }

    public bool ChooseValidatationParamBorder_Enable
    {
      get => this._chooseValidatationParamBorder_Enable;
      set
      {
        this._chooseValidatationParamBorder_Enable = value;
        this.RaisePropertyChanged(nameof (ChooseValidatationParamBorder_Enable));
      }
    }

    public bool NumberSettingBorder_Enable
    {
      get => this._numberSettingBorder_Enable;
      set
      {
        this._numberSettingBorder_Enable = value;
        this.RaisePropertyChanged(nameof (NumberSettingBorder_Enable));
      }
    }

    public bool ZigZagbtn_Checked
    {
      get => this._zigZagbtnChecked;
      set
      {
        this._zigZagbtnChecked = value;
        this.RaisePropertyChanged(nameof (ZigZagbtn_Checked));
      }
    }

    public bool LinearBtn_Checked
    {
      get => this._linearBtnChecked;
      set
      {
        this._linearBtnChecked = value;
        this.RaisePropertyChanged(nameof (LinearBtn_Checked));
      }
    }

    public bool ClicktoGobtn_Checked
    {
      get => this._clicktoGobtnChecked;
      set
      {
        this._clicktoGobtnChecked = value;
        this.RaisePropertyChanged(nameof (ClicktoGobtn_Checked));
      }
    }

    public bool CbxParamValue_Enable
    {
      get => this._cbxParamValue_Enable;
      set
      {
        this._cbxParamValue_Enable = value;
        this.RaisePropertyChanged(nameof (CbxParamValue_Enable));
      }
    }

    /// <summary>
    /// Each bound property below stores its value and raises PropertyChanged under its own name, so
    /// WPF bindings refresh. Replacing a whole list is the only way a combo sees new items, because
    /// List&lt;T&gt; raises no change events of its own.
    /// </summary>
    public string SelectedValidationParam
    {
      get => this._selectedValidationParam;
      set
      {
        this._selectedValidationParam = value;
        this.RaisePropertyChanged(nameof (SelectedValidationParam));
      }
    }

    public List<string> CmbValidationParam
    {
      get => this._cmbValidationParam;
      set
      {
        this._cmbValidationParam = value;
        this.RaisePropertyChanged(nameof (CmbValidationParam));
      }
    }

    public string SelectedValidationParamValue
    {
      get => this._selectedValidationParamValue;
      set
      {
        this._selectedValidationParamValue = value;
        this.RaisePropertyChanged(nameof (SelectedValidationParamValue));
      }
    }

    public string SelectedParameterToNum
    {
      get => this._selectedParameterToNum;
      set
      {
        this._selectedParameterToNum = value;
        this.RaisePropertyChanged(nameof (SelectedParameterToNum));
      }
    }

    public List<string> CmbValidationParamValue
    {
      get => this._cmbValidationParamValue;
      set
      {
        this._cmbValidationParamValue = value;
        this.RaisePropertyChanged(nameof (CmbValidationParamValue));
      }
    }

    public bool ViewRadiobtnChecked
    {
      get => this._viewRadiobtnChecked;
      set
      {
        this._viewRadiobtnChecked = value;
        this.RaisePropertyChanged(nameof (ViewRadiobtnChecked));
      }
    }

    public List<string> DestinationElementTypeCollection
    {
      get => this._destinationElementTypeCollection;
      set
      {
        this._destinationElementTypeCollection = value;
        this.RaisePropertyChanged(nameof (DestinationElementTypeCollection));
      }
    }

    public List<string> SelectExistConfigCollection
    {
      get => this._selectExistConfigCollection;
      set
      {
        this._selectExistConfigCollection = value;
        this.RaisePropertyChanged(nameof (SelectExistConfigCollection));
      }
    }

    public string SelectedDestinationElementType
    {
      get => this._selectedDestinationElementType;
      set
      {
        this._selectedDestinationElementType = value;
        this.RaisePropertyChanged(nameof (SelectedDestinationElementType));
      }
    }

    public List<string> CmbExistingConfig
    {
      get => this._cmbExistingConfig;
      set
      {
        this._cmbExistingConfig = value;
        this.RaisePropertyChanged(nameof (CmbExistingConfig));
      }
    }

    /// <summary>
    /// Count text shown beside the category combo, either "N Element(s) in Total" or "Elements
    /// Count : 0".
    /// </summary>
    public string LblCount
    {
      get => this._lblCount;
      set
      {
        this._lblCount = value;
        this.RaisePropertyChanged(nameof (LblCount));
      }
    }

    public Visibility LblWarning_Visibility
    {
      get => this._lblWarning_Visibility;
      set
      {
        this._lblWarning_Visibility = value;
        this.RaisePropertyChanged(nameof (LblWarning_Visibility));
      }
    }

    public Brush LblWarning_Foreground
    {
      get => this._lblWarning_Foreground;
      set
      {
        this._lblWarning_Foreground = value;
        this.RaisePropertyChanged(nameof (LblWarning_Foreground));
      }
    }

    public string StartingText
    {
      get => this._startingText;
      set
      {
        this._startingText = value;
        this.RaisePropertyChanged(nameof (StartingText));
      }
    }

    public string IncrementText
    {
      get => this._incrementText;
      set
      {
        this._incrementText = value;
        this.RaisePropertyChanged(nameof (IncrementText));
      }
    }

    public string PrefixText
    {
      get => this._prefixText;
      set
      {
        this._prefixText = value;
        this.RaisePropertyChanged(nameof (PrefixText));
      }
    }

    public string SuffixText
    {
      get => this._suffixText;
      set
      {
        this._suffixText = value;
        this.RaisePropertyChanged(nameof (SuffixText));
      }
    }

    public string PreviewText
    {
      get => this._previewText;
      set
      {
        this._previewText = value;
        this.RaisePropertyChanged(nameof (PreviewText));
      }
    }

    public bool Xascendbtn_Checked
    {
      get => this._xascendbtnChecked;
      set
      {
        this._xascendbtnChecked = value;
        this.RaisePropertyChanged(nameof (Xascendbtn_Checked));
      }
    }

    public bool Xdescendbtn_Checked
    {
      get => this._xdescendbtnChecked;
      set
      {
        this._xdescendbtnChecked = value;
        this.RaisePropertyChanged(nameof (Xdescendbtn_Checked));
      }
    }

    public bool Yascendbtn_Checked
    {
      get => this._yascendbtnChecked;
      set
      {
        this._yascendbtnChecked = value;
        this.RaisePropertyChanged(nameof (Yascendbtn_Checked));
      }
    }

    public bool Ydescendbtn_Checked
    {
      get => this._ydescendbtnChecked;
      set
      {
        this._ydescendbtnChecked = value;
        this.RaisePropertyChanged(nameof (Ydescendbtn_Checked));
      }
    }

    public bool CreateConfig_Checkbox
    {
      get => this._createConfigCheckbox;
      set
      {
        this._createConfigCheckbox = value;
        this.RaisePropertyChanged(nameof (CreateConfig_Checkbox));
      }
    }

    public string Txt_Config
    {
      get => this._txtConfig;
      set
      {
        this._txtConfig = value;
        this.RaisePropertyChanged(nameof (Txt_Config));
      }
    }

    public bool Txt_Config_Enable
    {
      get => this._txtConfigEnable;
      set
      {
        this._txtConfigEnable = value;
        this.RaisePropertyChanged(nameof (Txt_Config_Enable));
      }
    }

    public bool CmbExistingConfig_Enable
    {
      get => this._cmbExistingConfigEnable;
      set
      {
        this._cmbExistingConfigEnable = value;
        this.RaisePropertyChanged(nameof (CmbExistingConfig_Enable));
      }
    }

    public string SelectedExistingConfig
    {
      get => this._selectedExistingConfig;
      set
      {
        this._selectedExistingConfig = value;
        this.RaisePropertyChanged(nameof (SelectedExistingConfig));
      }
    }

    public Visibility Lbl_Config_Warning_Visibility
    {
      get => this._lblConfigWarningVisibility;
      set
      {
        this._lblConfigWarningVisibility = value;
        this.RaisePropertyChanged(nameof (Lbl_Config_Warning_Visibility));
      }
    }

    public bool ValidationCheckbox_IsChecked
    {
      get => this._validationCheckboxIsChecked;
      set
      {
        this._validationCheckboxIsChecked = value;
        this.RaisePropertyChanged(nameof (ValidationCheckbox_IsChecked));
      }
    }

    public string Lbl_Config_Warning
    {
      get => this._lblConfigWarning;
      set
      {
        this._lblConfigWarning = value;
        this.RaisePropertyChanged(nameof (Lbl_Config_Warning));
      }
    }

    public Brush Lbl_Config_Warning_Foreground
    {
      get => this._lblConfigWarningForeground;
      set
      {
        this._lblConfigWarningForeground = value;
        this.RaisePropertyChanged(nameof (Lbl_Config_Warning_Foreground));
      }
    }

    public bool Deletebtn_Enable
    {
      get => this._deletebtnEnable;
      set
      {
        this._deletebtnEnable = value;
        this.RaisePropertyChanged(nameof (Deletebtn_Enable));
      }
    }

    public bool SaveBtn_Enable
    {
      get => this._saveBtnEnable;
      set
      {
        this._saveBtnEnable = value;
        this.RaisePropertyChanged(nameof (SaveBtn_Enable));
      }
    }

    public bool UpdateBtn_Enable
    {
      get => this._updateBtnEnable;
      set
      {
        this._updateBtnEnable = value;
        this.RaisePropertyChanged(nameof (UpdateBtn_Enable));
      }
    }

    public bool NoneRadiobtn_Checked
    {
      get => this._noneRadiobtnChecked;
      set
      {
        this._noneRadiobtnChecked = value;
        this.RaisePropertyChanged(nameof (NoneRadiobtn_Checked));
      }
    }

    public bool SelectionRadiobtn_Checked
    {
      get => this._selectionRadiobtnChecked;
      set
      {
        this._selectionRadiobtnChecked = value;
        this.RaisePropertyChanged(nameof (SelectionRadiobtn_Checked));
      }
    }

    public bool ValidationRadiobtn_Checked
    {
      get => this._validationRadiobtnChecked;
      set
      {
        this._validationRadiobtnChecked = value;
        this.RaisePropertyChanged(nameof (ValidationRadiobtn_Checked));
      }
    }

    public bool CbxValidateParam_Enable
    {
      get => this._cbxValidateParamEnable;
      set
      {
        this._cbxValidateParamEnable = value;
        this.RaisePropertyChanged(nameof (CbxValidateParam_Enable));
      }
    }

    /// <summary>
    /// Button commands built from RelayCommand in the constructor.
    /// </summary>
    public ICommand OKBtnCommand { get; set; }

    public ICommand DeleteBtnCommand { get; set; }

    public ICommand SaveBtnCommand { get; set; }

    public ICommand UpdateBtnCommand { get; set; }

    /// <summary>
    /// Validation (whole project) scope belongs to the ZigZag direction, so ZigZag is selected and
    /// Linear cleared. The scope switches to Project, then the count is redone because the element
    /// total depends on the scope.
    /// </summary>
    public void RadioBtnValidation_Checked()
    {
      this.ZigZagbtn_Checked = true;
      this.LinearBtn_Checked = false;
      // Writes the backing field directly, so no PropertyChanged is raised for
      // ClicktoGobtn_Checked here.
      this._clicktoGobtnChecked = false;
      this.SelectionMethod = SelectionMethod.Project;
      this.EnableUpdateButton();
      this.CountMethod();
    }

    /// <summary>
    /// Selection scope also belongs to ZigZag. Unlike the other scope handlers, it leaves
    /// SelectionMethod and the element count unchanged.
    /// </summary>
    public void RadioBtnSelection_Checked()
    {
      this.ZigZagbtn_Checked = true;
      this.LinearBtn_Checked = false;
      this._clicktoGobtnChecked = false;
      this.EnableUpdateButton();
    }

    /// <summary>
    /// The None scope goes with Linear or Click-and-Go. If Click-and-Go is already on, it stays on;
    /// otherwise Linear is selected, so one of the two is always checked afterwards.
    /// </summary>
    public void RadioNonebtn_Checked()
    {
      this.ZigZagbtn_Checked = false;
      if (this.ClicktoGobtn_Checked)
        this.ClicktoGobtn_Checked = true;
      else if (!this.ClicktoGobtn_Checked)
        this.LinearBtn_Checked = true;
      this.EnableUpdateButton();
    }

    /// <summary>
    /// Sets the initial state, in order. Setting the "create config" box to false and then calling
    /// CreateNewConfig_CheckedChanged enables the existing-config combo and clears the name box.
    /// The defaults are Validation scope, ZigZag and X ascending. Finally the existing-config combo
    /// is filled with "NONE" followed by each .config file name in the folder, without its
    /// extension.
    /// </summary>
    private void DefaultConfigSettings()
    {
      this.SelectedDestinationElementType = "NONE";
      this.CmbValidationParam.Add("NONE");
      this.CmbValidationParamValue.Add("NONE");
      this.SelectedValidationParam = "NONE";
      this.SelectedValidationParamValue = "NONE";
      this.SelectedParameterToNum = "NONE";
      this.CreateConfig_Checkbox = false;
      this.ValidationRadiobtn_Checked = true;
      this.CreateNewConfigBorder_Enable = true;
      this.CreateNewConfig_CheckedChanged();
      this.ZigZagbtn_Checked = true;
      this.Xascendbtn_Checked = true;
      this.ElementType();
      List<string> configNames = new List<string>();
      // Only files matching *.config are listed. For example, "Doors.config" shows up as "Doors".
      foreach (string file in Directory.GetFiles(CommonData.CommonDataObj.GetFolderPath(this.RenumberFolderName), "*.config").ToList<string>())
        configNames.Add(Path.GetFileNameWithoutExtension(file));
      this.CmbExistingConfig.Add("NONE");
      this.CmbExistingConfig.AddRange(configNames.ToArray());
      this.SelectedExistingConfig = "NONE";
    }

    /// <summary>
    /// Builds the category list with "NONE" first and duplicates removed, then drops sheets, grids,
    /// views and project information. Those four categories are never offered for renumbering.
    /// </summary>
    public void ElementType()
    {
      this.DestinationElementTypeCollection = this.RemoveDuplicatesUsingList(ConstantData.GetAllCategories());
      this.DestinationElementTypeCollection.Remove(ConstantData.Sheets);
      this.DestinationElementTypeCollection.Remove(ConstantData.Grids);
      this.DestinationElementTypeCollection.Remove(ConstantData.Views);
      this.DestinationElementTypeCollection.Remove(ConstantData.ProjectInformation);
    }

    /// <summary>
    /// Switches the element scope to the active view and recounts, so the count label and panels
    /// match the new scope.
    /// </summary>
    public void RadioView_Checked()
    {
      this.SelectionMethod = SelectionMethod.View;
      this.EnableUpdateButton();
      this.CountMethod();
    }

    /// <summary>
    /// Enables both validation combos. When the box was ticked by code while the flag was set, the
    /// flag is consumed and no message appears. When the user ticks it, the validation notice is
    /// shown in a modal window.
    /// </summary>
    public void ValidateCheckBox()
    {
      this.CbxValidateParam_Enable = true;
      this.CbxParamValue_Enable = true;
      this.EnableUpdateButton();
      if (this.isBindingCBXValidationParam)
        this.isBindingCBXValidationParam = false;
      else if (!this.isBindingCBXValidationParam)
        this.ShowErrorMessage(GalriDor.Common.UI_Common.UICommonData.ValidationEnabledMessage);
    }

    /// <summary>
    /// Unticking disables both validation combos but leaves their selections as they are.
    /// ErrorMessage only checks them while the box is ticked.
    /// </summary>
    public void ValidateUnCheckBox()
    {
      this.CbxValidateParam_Enable = false;
      this.CbxParamValue_Enable = false;
      this.EnableUpdateButton();
    }

    /// <summary>
    /// Restores the last session from the static UICommonData.renumberParameterSetting, which OK
    /// writes through RenumberParameterSetting. Null strings come back as "NONE" for combos and as
    /// empty text for text boxes. The flag is set first so that a restored validation checkbox
    /// raises no message, and it is cleared on every path, including when no setting exists yet.
    /// </summary>
    public void RenumberLoaded()
    {
      if (GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting != null)
      {
        this.isBindingCBXValidationParam = true;
        this.SelectedDestinationElementType = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.DestEleType != null ? GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.DestEleType : "NONE";
        this.ZigZagbtn_Checked = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.RadiobtnZigzag;
        this.LinearBtn_Checked = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.RadiobtnLinear;
        this.ClicktoGobtn_Checked = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.RadiobtnClickandGo;
        this.SelectionRadiobtn_Checked = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.RadiobtnSelection;
        this.NoneRadiobtn_Checked = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.RadiobtnNone;
        this.ValidationCheckbox_IsChecked = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.ValidationChxbox;
        this.SelectedValidationParam = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.ValidationParam != null ? GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.ValidationParam : "NONE";
        this.SelectedValidationParamValue = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.ParamValue != null ? GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.ParamValue : "NONE";
        this.SelectedParameterToNum = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.ParamtoBeNumber != null ? GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.ParamtoBeNumber : "NONE";
        this.StartingText = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.StartingTxt != null ? GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.StartingTxt : "";
        this.IncrementText = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.IncrementTxt != null ? GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.IncrementTxt : "";
        this.PrefixText = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.PrefixTxt != null ? GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.PrefixTxt : "";
        this.SuffixText = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.SuffixTxt != null ? GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.SuffixTxt : "";
        this.PreviewText = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.PreviewTxt != null ? GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.PreviewTxt : "";
        this.SelectedExistingConfig = GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.ConfigName != null ? GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting.ConfigName : "NONE";
      }
      this.isBindingCBXValidationParam = false;
    }

    /// <summary>
    /// Changing the category invalidates every parameter choice, so all three combos go back to
    /// "NONE" and validation is unticked. With no category, the count shows zero and the
    /// validation, number, sort and zigzag controls are disabled. Otherwise the count and panels
    /// are worked out again for the new category.
    /// </summary>
    public void DestinationElementType_SelectionChanged(string selectedItem)
    {
      this.SelectedValidationParamValue = "NONE";
      this.SelectedValidationParam = "NONE";
      this.SelectedParameterToNum = "NONE";
      if (this.ValidationCheckbox_IsChecked)
        this.ValidationCheckbox_IsChecked = false;
      // True only when the selected item is exactly "NONE".
      if (!(selectedItem != "NONE"))
      {
        // The label is collapsed here, yet it is still given the red zero-count text, so it is
        // ready if it is shown again.
        this.LblWarning_Visibility = Visibility.Collapsed;
        this.LblCount = "Elements Count : 0";
        this.LblWarning_Foreground = new SolidColorBrush(Colors.Red);
        this.ChooseValidatationParamBorder_Enable = false;
        this.NumberSettingBorder_Enable = false;
        this.ChooseValidatationParamBorder_Enable = false;
        this.SortingFilterBorder_Enable = false;
        this.ZigZagbtn_Checked = false;
        this.Xascendbtn_Checked = false;
      }
      else
      {
        this.EnableUpdateButton();
        this.CountMethod();
      }
    }

    /// <summary>
    /// Returns a new list with "NONE" first, followed by each distinct input string in first-seen
    /// order. Matching is case-sensitive. For example, ["Mark","Comments","Mark","NONE"] gives
    /// ["NONE","Mark","Comments"], because an input "NONE" is dropped as a duplicate. An empty
    /// input gives just ["NONE"].
    /// </summary>
    private List<string> RemoveDuplicatesUsingList(List<string> mainList)
    {
      List<string> stringList = new List<string>();
      stringList.Add("NONE");
      foreach (string str in mainList)
      {
        if (!stringList.Contains(str))
          stringList.Add(str);
      }
      return stringList;
    }

    /// <summary>
    /// Clears the chosen value and refills the value combo from _dicElementParameterValue for the
    /// current category. The indexer needs the category to be a key, and a missing key throws
    /// KeyNotFoundException. If no parameter name matches, the value combo keeps its previous
    /// items.
    /// </summary>
    public void ValidationParam_SelectionChanged()
    {
      this.SelectedValidationParamValue = "NONE";
      if (this.SelectedValidationParam != "NONE")
      {
        this.EnableUpdateButton();
        Dictionary<string, List<string>> dictionary = RenumberParameterViewModel._dicElementParameterValue[this.SelectedDestinationElementType];
        // Scans every pair rather than looking up the key, and the last match wins. Keys in a
        // dictionary are unique, so at most one pair can match.
        foreach (KeyValuePair<string, List<string>> keyValuePair in dictionary)
        {
          if (keyValuePair.Key == this.SelectedValidationParam)
            this.CmbValidationParamValue = this.RemoveDuplicatesUsingList(keyValuePair.Value);
        }
      }
      else
        this.CmbValidationParamValue = this.RemoveDuplicatesUsingList(new List<string>());
    }

    /// <summary>
    /// Recounts the elements for the chosen category and scope, then sets the panels to match. The
    /// category id is found by comparing the selected name with each built-in category's qualified
    /// name. A count above zero enables the panels, selects ZigZag and X ascending and reloads the
    /// validation parameter names. A count of zero disables them and shows the red zero text.
    /// </summary>
    private void CountMethod()
    {
      if (this.SelectedDestinationElementType == "NONE")
      {
        if (this.LblWarning_Visibility != Visibility.Collapsed)
          this.LblWarning_Visibility = Visibility.Collapsed;
      }
      else
      {
        // Stays 0 if no built-in category name matches. When several match, the last one wins.
        int categoryId = 0;
        foreach (BuiltInCategory allBuiltInCategory in ConstantData.GetAllBuiltInCategory())
        {
          if (this.SelectedDestinationElementType == ConstantData.GetQualifiedCategoryName(allBuiltInCategory))
            categoryId = (int) allBuiltInCategory;
        }
        Document document = CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document;
        // Only Project and View are handled. For any other method, _allElementsCount keeps the
        // value from the previous call.
        switch (this.SelectionMethod)
        {
          case SelectionMethod.Project:
            this._allElementsCount = CommonData.CommonDataObj.CheckElementsCount(document, SelectionMethod.Project, categoryId);
            break;
          case SelectionMethod.View:
            this._allElementsCount = CommonData.CommonDataObj.CheckElementsCount(document, SelectionMethod.View, categoryId);
            break;
        }
        if (this._allElementsCount != 0)
        {
          // The parameter list is reset only when the category has an entry, otherwise the names
          // from the previous category stay in place.
          if (RenumberParameterViewModel._dicElementColl.ContainsKey(this.SelectedDestinationElementType))
          {
            Dictionary<int, List<string>> dictionary = RenumberParameterViewModel._dicElementColl[this.SelectedDestinationElementType];
            this._validationParamList = new List<string>();
            if (dictionary.Keys.Any<int>())
              this._validationParamList = dictionary.ElementAt<KeyValuePair<int, List<string>>>(0).Value;
          }
          this.LblCount = this._allElementsCount.ToString() + " Element(s) in Total";
          this.LblWarning_Foreground = new SolidColorBrush(Colors.Black);
          this.ChooseValidatationParamBorder_Enable = true;
          this.NumberSettingBorder_Enable = true;
          this.SortingFilterBorder_Enable = true;
          this.DirecPattnumPathBorder_Enable = true;
          this.ZigZagbtn_Checked = true;
          this.Xascendbtn_Checked = true;
          this.CmbValidationParam = this.RemoveDuplicatesUsingList(this._validationParamList);
          // The value combo is reset to just "NONE" only when validation is fully unused. This
          // keeps a restored or loaded validation value from being wiped by a recount.
          if (!this.ValidationCheckbox_IsChecked && this.SelectedValidationParam == "NONE" && this.SelectedValidationParamValue == "NONE")
            this.CmbValidationParamValue = this.RemoveDuplicatesUsingList(new List<string>());
        }
        else
        {
          this.LblWarning_Visibility = Visibility.Visible;
          this.LblCount = "Elements Count : 0";
          this.LblWarning_Foreground = new SolidColorBrush(Colors.Red);
          this.ChooseValidatationParamBorder_Enable = false;
          this.NumberSettingBorder_Enable = false;
          this.ChooseValidatationParamBorder_Enable = false;
          this.SortingFilterBorder_Enable = false;
          this.DirecPattnumPathBorder_Enable = false;
          this.ZigZagbtn_Checked = false;
          this.Xascendbtn_Checked = false;
        }
        // In both branches the count label ends up visible whenever a category is chosen.
        if (this.LblWarning_Visibility == Visibility.Collapsed)
          this.LblWarning_Visibility = Visibility.Visible;
      }
    }

    /// <summary>
    /// Choosing a real validation value can mark a loaded config as changed. Choosing "NONE" does
    /// nothing.
    /// </summary>
    public void ParameterValueCmbbx_SelectionChanged()
    {
      if (!(this.SelectedValidationParamValue != "NONE"))
        return;
      this.EnableUpdateButton();
    }

    /// <summary>
    /// Choosing a real parameter to number can mark a loaded config as changed. "NONE" is ignored.
    /// </summary>
    public void ParamTobeNumberCmbbx_SelectionChanged()
    {
      if (!(this.SelectedParameterToNum != "NONE"))
        return;
      this.EnableUpdateButton();
    }

    /// <summary>
    /// Checks the typed config name. The match is case-insensitive against every combo entry,
    /// including "NONE", so "doors" clashes with "Doors" and "none" is rejected too. A clash
    /// disables Save and shows a red warning. Otherwise Save is enabled only for a non-empty
    /// trimmed name with no characters that are invalid in file names, such as "a/b", and the
    /// warning is hidden.
    /// </summary>
    public void TextChanged()
    {
      string txtConfig = this.Txt_Config.Trim();
      if (this.CmbExistingConfig.Where<string>((Func<string, bool>) (cmbText => cmbText.ToLower() == txtConfig.ToLower())).Any<string>())
      {
        if (this.SaveBtn_Enable)
          this.SaveBtn_Enable = false;
        this.Lbl_Config_Warning_Visibility = Visibility.Visible;
        this.Lbl_Config_Warning = "This Config Name is Already Exist.";
        this.Lbl_Config_Warning_Foreground = new SolidColorBrush(Colors.Red);
      }
      else
      {
        if (!string.IsNullOrEmpty(txtConfig) && txtConfig.IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
        {
          if (!this.SaveBtn_Enable)
            this.SaveBtn_Enable = true;
        }
        else if (this.SaveBtn_Enable)
          this.SaveBtn_Enable = false;
        if (this.Lbl_Config_Warning_Visibility == Visibility.Collapsed)
          return;
        this.Lbl_Config_Warning_Visibility = Visibility.Collapsed;
      }
    }

    /// <summary>
    /// ZigZag needs a Validation or Selection scope. Selection is kept if it was on; otherwise
    /// Validation is chosen. The None scope is cleared and the sort panel enabled, because sorting
    /// only applies to ZigZag.
    /// </summary>
    public void ZigZagradiobtn_Checked()
    {
      if (this.SelectionRadiobtn_Checked)
        this.SelectionRadiobtn_Checked = true;
      else if (!this.SelectionRadiobtn_Checked)
        this.ValidationRadiobtn_Checked = true;
      this.NoneRadiobtn_Checked = false;
      this.SortingFilterBorder_Enable = true;
      this.EnableUpdateButton();
    }

    /// <summary>
    /// Linear numbering takes no scope choice, so the None scope is forced and the sort panel
    /// disabled.
    /// </summary>
    public void LinearRadiobtn_Checked()
    {
      this.ValidationRadiobtn_Checked = false;
      this.SelectionRadiobtn_Checked = false;
      this.NoneRadiobtn_Checked = true;
      this.SortingFilterBorder_Enable = false;
      this.EnableUpdateButton();
    }

    /// <summary>
    /// Same rules as Linear: the None scope is forced and sorting disabled.
    /// </summary>
    public void ClickAndGoradiobtn_Checked()
    {
      this.ValidationRadiobtn_Checked = false;
      this.SelectionRadiobtn_Checked = false;
      this.NoneRadiobtn_Checked = true;
      this.SortingFilterBorder_Enable = false;
      this.EnableUpdateButton();
    }

    /// <summary>
    /// The checkbox switches between typing a new name and picking an existing config. Ticking it
    /// drops the selected config and its label, and unticking it clears the typed name. The two
    /// input controls are never enabled at the same time.
    /// </summary>
    public void CreateNewConfig_CheckedChanged()
    {
      if (this.CreateConfig_Checkbox)
      {
        this.Txt_Config_Enable = true;
        this.CmbExistingConfig_Enable = false;
        this.SelectedExistingConfig = "NONE";
        this.Lbl_Config_Warning_Visibility = Visibility.Collapsed;
      }
      else
      {
        this.Txt_Config_Enable = false;
        this.CmbExistingConfig_Enable = true;
        this.Txt_Config = "";
      }
    }

    /// <summary>
    /// Loads the chosen config file and pushes its first entry into the UI, with the flag set so a
    /// restored validation checkbox shows no prompt. Indexing [0] expects at least one entry. Only
    /// Linear and Click-and-Go are read from the file; ZigZag, the scope and the sort are left as
    /// they were. The Update button is disabled at the end, so a freshly loaded or cleared config
    /// starts with nothing to update.
    /// </summary>
    public void CmbExistingConfig_SelectionChanged()
    {
      string selectedExistingConfig = this.SelectedExistingConfig;
      if (selectedExistingConfig != "NONE")
      {
        string path = Path.Combine(CommonData.CommonDataObj.GetFolderPath(this.RenumberFolderName), selectedExistingConfig + _extension);
        // Does nothing when the file is gone, apart from clearing the flag and the Update button.
        if (File.Exists(path))
        {
          this._listStrucData = this.DeSerializeObject(path);
          this.Lbl_Config_Warning_Visibility = Visibility.Visible;
          this.Lbl_Config_Warning = selectedExistingConfig;
          this.Lbl_Config_Warning_Foreground = new SolidColorBrush(Colors.Black);
          this.Deletebtn_Enable = true;
          this.isBindingCBXValidationParam = true;
          this.LinearBtn_Checked = this._listStrucData[0].RadiobtnLinear;
          this.ClicktoGobtn_Checked = this._listStrucData[0].RadiobtnClickandGo;
          this.SelectedDestinationElementType = this._listStrucData[0].DestEleType != null ? this._listStrucData[0].DestEleType : "NONE";
          this.ValidationCheckbox_IsChecked = this._listStrucData[0].ValidationChxbox;
          this.SelectedValidationParam = this._listStrucData[0].ValidationParam != null ? this._listStrucData[0].ValidationParam : "NONE";
          this.SelectedValidationParamValue = this._listStrucData[0].ParamValue != null ? this._listStrucData[0].ParamValue : "NONE";
          this.SelectedParameterToNum = this._listStrucData[0].ParamtoBeNumber != null ? this._listStrucData[0].ParamtoBeNumber : "NONE";
          this.StartingText = this._listStrucData[0].StartingTxt != null ? this._listStrucData[0].StartingTxt : string.Empty;
          this.IncrementText = this._listStrucData[0].IncrementTxt != null ? this._listStrucData[0].IncrementTxt : string.Empty;
          this.PrefixText = this._listStrucData[0].PrefixTxt != null ? this._listStrucData[0].PrefixTxt : string.Empty;
          this.SuffixText = this._listStrucData[0].SuffixTxt != null ? this._listStrucData[0].SuffixTxt : string.Empty;
          this.PreviewText = this._listStrucData[0].PreviewTxt != null ? this._listStrucData[0].PreviewTxt : string.Empty;
        }
        this.isBindingCBXValidationParam = false;
      }
      else
      {
        this.Lbl_Config_Warning_Visibility = Visibility.Collapsed;
        this.Deletebtn_Enable = false;
      }
      this.UpdateBtn_Enable = false;
    }

    /// <summary>
    /// Reads the whole file into memory and deserializes a list of Structure_RenumberParameter from
    /// that buffer. FileMode.Open throws if the file is missing, which is why the caller checks
    /// File.Exists first.
    /// </summary>
    private List<Structure_RenumberParameter> DeSerializeObject(string fileName)
    {
      List<Structure_RenumberParameter> structureRenumberParameterList = new List<Structure_RenumberParameter>();
      XmlSerializer xmlSerializer = new XmlSerializer(structureRenumberParameterList.GetType());
      using (FileStream fileStream = new FileStream(fileName, FileMode.Open))
      {
        byte[] buffer = new byte[fileStream.Length];
        fileStream.Read(buffer, 0, (int) fileStream.Length);
        MemoryStream stream = new MemoryStream(buffer);
        return (List<Structure_RenumberParameter>) xmlSerializer.Deserialize(stream);
      }
    }

    /// <summary>
    /// Replaces the in-memory config with one entry built from the UI. "NONE" and empty text become
    /// null, and CmbExistingConfig_SelectionChanged turns them back when loading. The scope, ZigZag
    /// and sort choices are not part of this record.
    /// </summary>
    public void SetConfigRenumberParameter()
    {
      string destEleType = !(this.SelectedDestinationElementType == "NONE") ? this.SelectedDestinationElementType : null;
      string validationParam = !(this.SelectedValidationParam == "NONE") ? this.SelectedValidationParam : null;
      string validationParamValue = !(this.SelectedValidationParamValue == "NONE") ? this.SelectedValidationParamValue : null;
      string paramToBeNumber = !(this.SelectedParameterToNum == "NONE") ? this.SelectedParameterToNum : null;
      string startingText = !(this.StartingText == "") ? this.StartingText : null;
      string incrementText = !(this.IncrementText == "") ? this.IncrementText : null;
      string prefixText = !(this.PrefixText == "") ? this.PrefixText : null;
      string suffixText = !(this.SuffixText == "") ? this.SuffixText : null;
      string previewText = !(this.PreviewText == "") ? this.PreviewText : null;
      this._listStrucData.Clear();
      this._listStrucData.Add(new Structure_RenumberParameter()
      {
        DestEleType = destEleType,
        ValidationChxbox = this.ValidationCheckbox_IsChecked,
        ValidationParam = validationParam,
        ParamValue = validationParamValue,
        RadiobtnLinear = this.LinearBtn_Checked,
        RadiobtnClickandGo = this.ClicktoGobtn_Checked,
        ParamtoBeNumber = paramToBeNumber,
        StartingTxt = startingText,
        IncrementTxt = incrementText,
        PrefixTxt = prefixText,
        SuffixTxt = suffixText,
        PreviewTxt = previewText
      });
    }

    /// <summary>
    /// Saves the full dialog state into the static UICommonData.renumberParameterSetting, for
    /// RenumberLoaded to restore when the dialog is built again. Unlike a config file, this record
    /// also holds ZigZag, the Selection and None scopes and the config name, all with the same
    /// "NONE"/empty to null mapping.
    /// </summary>
    public void RenumberParameterSetting()
    {
      string destEleType = !(this.SelectedDestinationElementType == "NONE") ? this.SelectedDestinationElementType : null;
      string validationParam = !(this.SelectedValidationParam == "NONE") ? this.SelectedValidationParam : null;
      string validationParamValue = !(this.SelectedValidationParamValue == "NONE") ? this.SelectedValidationParamValue : null;
      string paramToBeNumber = !(this.SelectedParameterToNum == "NONE") ? this.SelectedParameterToNum : null;
      string startingText = !(this.StartingText == "") ? this.StartingText : null;
      string incrementText = !(this.IncrementText == "") ? this.IncrementText : null;
      string prefixText = !(this.PrefixText == "") ? this.PrefixText : null;
      string suffixText = !(this.SuffixText == "") ? this.SuffixText : null;
      string previewText = !(this.PreviewText == "") ? this.PreviewText : null;
      string config = !(this.SelectedExistingConfig == "NONE") ? this.SelectedExistingConfig : null;
      GalriDor.Common.UI_Common.UICommonData.renumberParameterSetting = new Structure_RenumberParameterSetting()
      {
        DestEleType = destEleType,
        ValidationChxbox = this.ValidationCheckbox_IsChecked,
        ValidationParam = validationParam,
        ParamValue = validationParamValue,
        ParamtoBeNumber = paramToBeNumber,
        StartingTxt = startingText,
        IncrementTxt = incrementText,
        PrefixTxt = prefixText,
        SuffixTxt = suffixText,
        PreviewTxt = previewText,
        ConfigName = config,
        RadiobtnZigzag = this.ZigZagbtn_Checked,
        RadiobtnClickandGo = this.ClicktoGobtn_Checked,
        RadiobtnLinear = this.LinearBtn_Checked,
        RadiobtnSelection = this.SelectionRadiobtn_Checked,
        RadiobtnNone = this.NoneRadiobtn_Checked
      };
    }

    /// <summary>
    /// Save command. It stops on the same validation as OK, builds the record and writes it to the
    /// trimmed name plus .config. Only after a successful write is the combo given a new list with
    /// the name added, because assigning a new list is what refreshes the binding. Save is then
    /// disabled so the same name cannot be written twice.
    /// </summary>
    private void AddnewConfig(object parameter)
    {
      if (this.ErrorMessage())
        return;
      this.SetConfigRenumberParameter();
      string txtConfig = this.Txt_Config.Trim();
      // SerializeObject returns false after logging any exception, and then the combo and Save
      // button are left unchanged.
      if (!this.SerializeObject(this._listStrucData, Path.Combine(CommonData.CommonDataObj.GetFolderPath(this.RenumberFolderName), txtConfig + _extension)))
        return;
      List<string> list = this.CmbExistingConfig.ToList<string>();
      list.Add(txtConfig);
      this.CmbExistingConfig = list;
      this.SaveBtn_Enable = false;
    }

    /// <summary>
    /// Update command. It overwrites each entry of the loaded config with the current UI values and
    /// rewrites the file of the selected config. Unlike SetConfigRenumberParameter, values are
    /// copied as they are, so "NONE" and empty text are stored literally; on load they are non-null
    /// and return unchanged. Update is disabled only when the write succeeds.
    /// </summary>
    private void UpdateConfig(object parameter)
    {
      if (this._listStrucData.Count != 0)
      {
        foreach (Structure_RenumberParameter structureRenumberParameter in this._listStrucData)
        {
          structureRenumberParameter.DestEleType = this.SelectedDestinationElementType;
          structureRenumberParameter.ValidationChxbox = this.ValidationCheckbox_IsChecked;
          structureRenumberParameter.ValidationParam = this.SelectedValidationParam;
          structureRenumberParameter.ParamValue = this.SelectedValidationParamValue;
          structureRenumberParameter.ParamtoBeNumber = this.SelectedParameterToNum;
          structureRenumberParameter.RadiobtnLinear = this.LinearBtn_Checked;
          structureRenumberParameter.RadiobtnClickandGo = this.ClicktoGobtn_Checked;
          structureRenumberParameter.StartingTxt = this.StartingText;
          structureRenumberParameter.IncrementTxt = this.IncrementText;
          structureRenumberParameter.PrefixTxt = this.PrefixText;
          structureRenumberParameter.SuffixTxt = this.SuffixText;
          structureRenumberParameter.PreviewTxt = this.PreviewText;
        }
      }
      if (!this.UpdateObject(this._listStrucData, Path.Combine(CommonData.CommonDataObj.GetFolderPath(this.RenumberFolderName), this.SelectedExistingConfig + _extension)))
        return;
      this.UpdateBtn_Enable = false;
    }

    /// <summary>
    /// OK command. After validation it copies the choices into the public output fields and enums,
    /// builds the numbering list and records the session. It then sets DialogResult to true and
    /// closes the window. Nothing happens if ErrorMessage finds a problem.
    /// </summary>
    private void OK(object parameter)
    {
      if (this.ErrorMessage())
        return;
      this.destinationParam = this.SelectedParameterToNum.ToString();
      this.ValidationNeeded = this.ValidationCheckbox_IsChecked;
      this.validationParam = this.SelectedValidationParam.ToString();
      this.validationValue = this.SelectedValidationParamValue.ToString();
      // The first checked direction wins, in the order ZigZag, Linear, Click-and-Go, with None if
      // none is checked. For example, ZigZag off and Linear on gives Direction.Linear.
      this.Direction = this.ZigZagbtn_Checked ? Direction.ZigZag : (this.LinearBtn_Checked ? Direction.Linear : (this.ClicktoGobtn_Checked ? Direction.ClickAndGo : Direction.None));
      this.SortingFilter = this.Xascendbtn_Checked ? SortingFilter.XAscend : (this.Xdescendbtn_Checked ? SortingFilter.XDescend : (this.Yascendbtn_Checked ? SortingFilter.YAscend : (this.Ydescendbtn_Checked ? SortingFilter.YDescend : SortingFilter.Null)));
      // The Validation radio maps to the Project selection type, matching
      // RadioBtnValidation_Checked, which sets SelectionMethod.Project.
      this.SelectionType = this.ValidationRadiobtn_Checked ? SelectionType.Project : (this.SelectionRadiobtn_Checked ? SelectionType.Selection : (this.ViewRadiobtnChecked ? SelectionType.View : SelectionType.None));
      // Uses the startingNumber, incrementNumber, totalLength and leadingZeros left by the
      // text-changed handlers, so those handlers must have run for the typed text.
      this.SetNumberingList();
      // When Update is still enabled, the loaded config has unsaved edits, so the stored session
      // names no config. A new name is recorded only when the box is ticked and Save is disabled,
      // which happens after a successful save or when the name is invalid or taken.
      if (this.UpdateBtn_Enable)
      {
        this.SelectedExistingConfig = "NONE";
      }
      else
      {
        if (this.CreateConfig_Checkbox && this.Txt_Config != null && !this.SaveBtn_Enable)
          this.SelectedExistingConfig = this.Txt_Config;
      }
      this.RenumberParameterSetting();
      this._mainWindow.DialogResult = true;
      this._mainWindow.Close();
    }

    /// <summary>
    /// Returns true and shows a message for the first problem found, or returns false when the
    /// input is acceptable. Validation parameter and value are checked only while the box is
    /// ticked. The parameter to number, the start and the increment are always required. Start and
    /// increment are rejected when empty or exactly "0"; their numeric content is not parsed here.
    /// </summary>
    public bool ErrorMessage()
    {
      if (this.ValidationCheckbox_IsChecked)
      {
        if (this.SelectedValidationParam == "NONE")
        {
          System.Windows.Forms.MessageBox.Show("Please Select a Validation Param", "Message");
          return true;
        }
        if (this.SelectedValidationParamValue == "NONE")
        {
          System.Windows.Forms.MessageBox.Show("Please Select a Validation Param Value", "Message");
          return true;
        }
      }
      if (this.SelectedParameterToNum == "NONE")
      {
        System.Windows.Forms.MessageBox.Show("Please Select a Parameter to be Numbered", "Message");
        return true;
      }
      if (string.IsNullOrEmpty(this.StartingText) || this.StartingText == "0")
      {
        System.Windows.Forms.MessageBox.Show("Please Mention a Starting to continue,\n\nPlease add Numbering between range of 1 to 999,99,99,99,999", "Message");
        return true;
      }
      if (string.IsNullOrEmpty(this.IncrementText) || this.IncrementText == "0")
      {
        System.Windows.Forms.MessageBox.Show("Please Mention a Increment Value to continue,\n\nPlease add Inrement Value between range of 1 to 99,999", "Message");
        return true;
      }
      return false;
    }

    /// <summary>
    /// Creates or overwrites the file and writes the list as XML. Any exception is logged and
    /// reported as false, and the caller then leaves the UI unchanged.
    /// </summary>
    private bool SerializeObject(List<Structure_RenumberParameter> strucData, string fileName)
    {
      try
      {
        FileStream fileStream = File.Create(fileName);
        new XmlSerializer(strucData.GetType()).Serialize(fileStream, strucData);
        fileStream.Close();
        return true;
      }
      catch (Exception ex)
      {
        LogWriter_Error.LogWriter?.Invoke(ex, "Renumber Parameter View Model", CommonData.CommonDataObj.GetErrorLogDirectory());
        return false;
      }
    }

    /// <summary>
    /// Empties the file first, then opens it and writes the XML over it. Without the truncation, a
    /// new document shorter than the old one would leave trailing old bytes in the file. Failures
    /// are logged and return false.
    /// </summary>
    private bool UpdateObject(List<Structure_RenumberParameter> strucData, string fileName)
    {
      try
      {
        File.WriteAllText(fileName, string.Empty);
        FileStream fileStream = File.Open(fileName, FileMode.Open);
        new XmlSerializer(strucData.GetType()).Serialize(fileStream, strucData);
        fileStream.Close();
        return true;
      }
      catch (Exception ex)
      {
        LogWriter_Error.LogWriter?.Invoke(ex, "Renumber Parameter View Model", CommonData.CommonDataObj.GetErrorLogDirectory());
        return false;
      }
    }

    /// <summary>
    /// Turns Update on only when an existing config is loaded, no new config is being created and
    /// Update is not already on. Every edit handler calls this, so any change to a loaded config
    /// enables Update, and the button stays on until a save or reload turns it off.
    /// </summary>
    public void EnableUpdateButton()
    {
      if (this.CreateConfig_Checkbox || !(this.SelectedExistingConfig != "NONE") || this.UpdateBtn_Enable)
        return;
      this.UpdateBtn_Enable = true;
    }

    /// <summary>
    /// Delete command. After a Yes confirmation it deletes the selected config file and removes its
    /// name from the combo. With no config selected, it only hides a visible config label and
    /// disables the combo. Any exception, such as a failed delete, is logged and the UI is left as
    /// it was at that point.
    /// </summary>
    private void DeleteConf(object parameter)
    {
      try
      {
        string selectedExistingConfig = this.SelectedExistingConfig;
        if (selectedExistingConfig != "NONE")
        {
          if (System.Windows.Forms.MessageBox.Show("Are you sure you want to delete this configuration ?", "Message", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
          {
            string path = Path.Combine(CommonData.CommonDataObj.GetFolderPath(this.RenumberFolderName), selectedExistingConfig + _extension);
            System.IO.File.Delete(path);
            this.CmbExistingConfig.Remove(selectedExistingConfig);
            this.SelectedExistingConfig = "NONE";
            // Remove changes the list in place and raises no event, so the property is set to null
            // and then back to the same list, which makes the binding reload its items.
            List<string> cmbExistingConfig = this.CmbExistingConfig;
            this.CmbExistingConfig = null;
            this.CmbExistingConfig = cmbExistingConfig;
            this.SelectedExistingConfig = "NONE";
            this.Lbl_Config_Warning_Visibility = Visibility.Collapsed;
          }
        }
        else
        {
          if (this.Lbl_Config_Warning_Visibility != Visibility.Visible)
            return;
          this.Lbl_Config_Warning_Visibility = Visibility.Collapsed;
          this.CmbExistingConfig_Enable = false;
          this.SelectedExistingConfig = "NONE";
        }
      }
      catch (Exception ex)
      {
        LogWriter_Error.LogWriter?.Invoke(ex, "Renumber Parameter View Model", CommonData.CommonDataObj.GetErrorLogDirectory());
      }
    }

    /// <summary>
    /// Fills the numbering list for the chosen category. The first entry of _dicElementColl
    /// provides both the parameter list and the int key that is used as the count of numbers to
    /// generate. No list is made when the category is missing or the list is empty, and any
    /// exception is logged.
    /// </summary>
    private void SetNumberingList()
    {
      try
      {
        if (RenumberParameterViewModel._dicElementColl.ContainsKey(this.SelectedDestinationElementType))
        {
          Dictionary<int, List<string>> dictionary = RenumberParameterViewModel._dicElementColl[this.SelectedDestinationElementType];
          if (dictionary.Any<KeyValuePair<int, List<string>>>())
            this._validationParamList = dictionary.ElementAt<KeyValuePair<int, List<string>>>(0).Value;
          if (this._validationParamList.Any<string>())
            this.SetNumberingList(dictionary.ElementAt<KeyValuePair<int, List<string>>>(0).Key);
        }
      }
      catch (Exception ex)
      {
        LogWriter_Error.LogWriter?.Invoke(ex, "Renumber Parameter View Model", CommonData.CommonDataObj.GetErrorLogDirectory());
      }
    }

    /// <summary>
    /// Builds elementsCount labels starting at startingNumber, each later one increased by
    /// incrementNumber. Each number is zero-padded up to totalLength when it fits, otherwise it is
    /// left unpadded. With start text "007" (totalLength 3), increment 5 and prefix "A-", the
    /// labels are "A-007", "A-012", "A-017". A number such as 1002 gets no padding. The do-while
    /// always produces at least one label, even for a count of 0.
    /// </summary>
    private void SetNumberingList(int elementsCount)
    {
      this.numberingList = new List<string>();
      int index = 0;
      long number = this.startingNumber;
      string paddedNumber;
      do
      {
        if (index != 0)
          number += this.incrementNumber;
        // The fit test adds the digit count of leadingZeros, not its value, to the number's
        // length. For 12 with leadingZeros 2, that is 2 + 1 = 3, which is within 3, so
        // leadingZeros becomes 3 − 2 = 1.
        int length = number.ToString().Length + this.leadingZeros.ToString().Length;
        if (length <= this.totalLength)
          this.leadingZeros = this.totalLength - number.ToString().Length;
        else if (length > this.totalLength)
          this.leadingZeros = 0;
        // Padding to leadingZeros plus the digit count makes the result exactly totalLength long
        // when padding applies. For example, 12 padded to 1 + 2 = 3 gives "012".
        paddedNumber = number.ToString().PadLeft(this.leadingZeros + number.ToString().Length, '0');
        this.numberingList.Add(this.PrefixText + paddedNumber + this.SuffixText);
        ++index;
      }
      while (elementsCount > index);
    }

    /// <summary>
    /// Parses the increment into incrementNumber. Text that is not a number leaves 0 there, and
    /// empty text clears the preview. The preview is redrawn whenever a start text exists.
    /// </summary>
    public void IncrementTxtBox_TextChanged(string IncrementNumber)
    {
      if (IncrementNumber != null && !string.IsNullOrEmpty(IncrementNumber))
        int.TryParse(IncrementNumber, out this.incrementNumber);
      else
        this.PreviewText = string.Empty;
      if (!string.IsNullOrEmpty(this.StartingText))
        this.UpdatePreviewText();
      this.EnableUpdateButton();
    }

    /// <summary>
    /// Redraws the preview only when both start and increment text exist, so a half-filled form
    /// shows no sample.
    /// </summary>
    public void SuffixTxtBox_TextChanged(string Suffix)
    {
      if (Suffix != null && !string.IsNullOrEmpty(this.StartingText) && !string.IsNullOrEmpty(this.IncrementText))
        this.UpdatePreviewText();
      this.EnableUpdateButton();
    }

    /// <summary>
    /// Parses the start into startingNumber and records its length and leading zeros. For "007"
    /// that gives 7, length 3 and two zeros. Empty text clears the preview. The preview is redrawn
    /// once an increment text exists.
    /// </summary>
    public void StartingTxtBx_TextChanged(string startingNum)
    {
      if (startingNum != null && !string.IsNullOrEmpty(startingNum))
      {
        long.TryParse(startingNum, out this.startingNumber);
        this.totalLength = startingNum.Length;
        this.CountLeadingZeros(startingNum);
      }
      else
        this.PreviewText = string.Empty;
      if (!string.IsNullOrEmpty(this.IncrementText))
        this.UpdatePreviewText();
      this.EnableUpdateButton();
    }

    /// <summary>
    /// Same rule as the suffix: the preview is redrawn only when both number texts exist.
    /// </summary>
    public void PrefixTextBox_TextChanged(string prefix)
    {
      if (prefix != null && !string.IsNullOrEmpty(this.StartingText) && !string.IsNullOrEmpty(this.IncrementText))
        this.UpdatePreviewText();
      this.EnableUpdateButton();
    }

    /// <summary>
    /// Counts zeros at the front of the text and stops at the first other character. "007" gives 2,
    /// "100" gives 0 and "0" gives 1.
    /// </summary>
    private void CountLeadingZeros(string num)
    {
      this.leadingZeros = 0;
      foreach (char ch in num.ToCharArray())
      {
        if (ch == '0')
          ++this.leadingZeros;
        else
          break;
      }
    }

    /// <summary>
    /// Shows the first two labels separated by " • ". With start "007", increment 5 and suffix
    /// "-B", the preview reads "007-B • 012-B". The first number keeps the typed leading zeros, and
    /// the second is padded to totalLength.
    /// </summary>
    private void UpdatePreviewText()
    {
      string firstNumber = this.startingNumber.ToString().PadLeft(this.leadingZeros + this.startingNumber.ToString().Length, '0');
      string secondNumber = (this.startingNumber + this.incrementNumber).ToString().PadLeft(this.totalLength, '0');
      this.PreviewText = this.PrefixText + firstNumber + this.SuffixText + " • " + this.PrefixText + secondNumber + this.SuffixText;
    }

    /// <summary>
    /// Shows the message in a new modal shell window with its own MainWindowViewModel and
    /// MessageBoxViewModel, and returns after it is closed.
    /// </summary>
    public void ShowErrorMessage(string message)
    {
      MainWindow mainWindow = new MainWindow(DOT_PushButton.None);
      MainWindowViewModel mainWindowViewModel = new MainWindowViewModel();
      mainWindowViewModel.Title = "Renumber Parameter - DOT Tool";
      mainWindowViewModel.CurrentViewModel = new MessageBoxViewModel(mainWindowViewModel, mainWindow, message, "OK", null, mainWindowViewModel.Title);
      mainWindow.DataContext = mainWindowViewModel;
      mainWindow.ShowDialog();
    }

    /// <summary>
    /// Sets the same title and size on both the shell view model and the window before centering,
    /// because CenterWindowOnScreen reads the window's Width and Height.
    /// </summary>
    private void DialogBoxWithMonitorSetup()
    {
      this._mainVM.Title = "Renumber Parameter - DOT Tool";
      this._mainVM.Height = 485.0;
      this._mainVM.Width = 755.0;
      this._mainWindow.Width = 755.0;
      this._mainWindow.Height = 485.0;
      this._mainWindow.Title = "Renumber Parameter - DOT Tool";
      this.CenterWindowOnScreen(this._mainWindow);
    }

    /// <summary>
    /// Centers the window on the primary screen using the passed window's size. The position is
    /// always set on this view model's own window. A 1920×1080 screen with a 755×485 window gives
    /// Left 582.5 and Top 297.5.
    /// </summary>
    public void CenterWindowOnScreen(MainWindow mainWindow)
    {
      double primaryScreenWidth = SystemParameters.PrimaryScreenWidth;
      double primaryScreenHeight = SystemParameters.PrimaryScreenHeight;
      double width = mainWindow.Width;
      double height = mainWindow.Height;
      this._mainWindow.Left = primaryScreenWidth / 2.0 - width / 2.0;
      this._mainWindow.Top = primaryScreenHeight / 2.0 - height / 2.0;
    }
  }
}

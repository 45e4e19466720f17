using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Xml.Serialization;

namespace GalriDor.ViewModel
{
    /// <summary>
    /// Named configurations of a screen, saved as XML files (a one-entry list of T) in its own folder.
    /// </summary>
    public abstract class ConfigViewModelBase<T> : ViewModelBase where T : new()
    {
        /// <summary>
        /// Replaced by the deserialized object when an existing configuration is selected. Saving
        /// always writes the current instance.
        /// </summary>
        protected T _data = new T();
        private readonly string _folderName;
        private List<string> _cmbExistingConfig;
        private string _selectedExistingConfig;
        private bool _createConfig_Checkbox;
        private string _txt_Config;
        private bool _saveBtn_Enable;
        private bool _updateBtn_Enable;
        private bool _deletebtn_Enable;

        #region Constructors
        protected ConfigViewModelBase(string folderName)
        {
            _folderName = folderName;
            OKBtnCommand = new RelayCommand(OK);
            SaveBtnCommand = new RelayCommand(AddnewConfig);
            UpdateBtnCommand = new RelayCommand(UpdateConfig);
            DeleteBtnCommand = new RelayCommand(DeleteConf);
            // "None" is prepended as the no-selection entry. Existing configurations are the
            // *.config files in the screen's folder, listed without extension.
            CmbExistingConfig = SetComboBox(Directory.GetFiles(CommonData.CommonDataObj.GetFolderPath(folderName), "*.config").Select(Path.GetFileNameWithoutExtension).ToList());
            SelectedExistingConfig = "None";
        }
        #endregion

        #region Properties
        public List<string> CmbExistingConfig { get => _cmbExistingConfig; set { _cmbExistingConfig = value; RaisePropertyChanged("CmbExistingConfig"); } }
        /// <summary>
        /// Never returns null. An unset selection reads as "None".
        /// </summary>
        public string SelectedExistingConfig { get => _selectedExistingConfig ?? "None"; set { _selectedExistingConfig = value; RaisePropertyChanged("SelectedExistingConfig"); } }
        public bool CreateConfig_Checkbox { get => _createConfig_Checkbox; set { _createConfig_Checkbox = value; RaisePropertyChanged("CreateConfig_Checkbox"); } }
        public string Txt_Config { get => _txt_Config; set { _txt_Config = value; RaisePropertyChanged("Txt_Config"); } }
        public bool SaveBtn_Enable { get => _saveBtn_Enable; set { _saveBtn_Enable = value; RaisePropertyChanged("SaveBtn_Enable"); } }
        public bool UpdateBtn_Enable { get => _updateBtn_Enable; set { _updateBtn_Enable = value; RaisePropertyChanged("UpdateBtn_Enable"); } }
        public bool Deletebtn_Enable { get => _deletebtn_Enable; set { _deletebtn_Enable = value; RaisePropertyChanged("Deletebtn_Enable"); } }
        #endregion

        #region ICommands
        public ICommand OKBtnCommand { get; set; }
        public ICommand SaveBtnCommand { get; set; }
        public ICommand UpdateBtnCommand { get; set; }
        public ICommand DeleteBtnCommand { get; set; }
        #endregion

        #region Methods
        protected abstract void OK(object parameter);

        public abstract bool ErrorMessage();

        /// <summary>
        /// Fills the lists the loaded configuration's choices are picked from.
        /// </summary>
        protected virtual void ConfigLoaded(T data)
        {
        }

        /// <summary>
        /// Reads a saved configuration file: a one-entry list of T.
        /// </summary>
        protected virtual List<T> ReadConfig(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
                return (List<T>)new XmlSerializer(typeof(List<T>)).Deserialize(stream);
        }

        public List<string> SetComboBox(List<string> list)
        {
            return new[] { "None" }.Concat(list).ToList();
        }

        private string ConfigPath(string configName) => Path.Combine(CommonData.CommonDataObj.GetFolderPath(_folderName), configName + ".config");

        public void CreateNewConfig_CheckedChanged()
        {
            if (!CreateConfig_Checkbox)
                Txt_Config = "";
        }

        public void TextChanged()
        {
            // Save requires a non-blank name without invalid file-name characters that differs,
            // case-insensitively after trimming, from every listed name. Example: " level 1" is
            // refused when "Level 1" exists, and "none" is always refused.
            SaveBtn_Enable = !string.IsNullOrWhiteSpace(Txt_Config) && Txt_Config.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && !CmbExistingConfig.Any(cmbText => cmbText.ToLower() == Txt_Config.Trim().ToLower());
        }

        public void EnableUpdateButton()
        {
            UpdateBtn_Enable = !CreateConfig_Checkbox && SelectedExistingConfig != "None";
        }

        public void CmbExistingConfig_SelectionChanged()
        {
            Deletebtn_Enable = SelectedExistingConfig != "None";
            if (Deletebtn_Enable)
            {
                // Only the first entry of the file is used. ConfigLoaded runs before _data is
                // replaced, so choice lists are filled before the empty-name notification
                // refreshes every binding.
                var data = ReadConfig(ConfigPath(SelectedExistingConfig))[0];
                ConfigLoaded(data);
                _data = data;
                RaisePropertyChanged(string.Empty);
            }
            UpdateBtn_Enable = false;
        }

        private void SaveConfig(string configName)
        {
            // File.Create overwrites an existing file, which is how Update replaces a
            // configuration.
            using (var stream = File.Create(ConfigPath(configName)))
                new XmlSerializer(typeof(List<T>)).Serialize(stream, new List<T> { _data });
        }

        private void AddnewConfig(object parameter)
        {
            if (ErrorMessage())
                return;
            SaveConfig(Txt_Config.Trim());
            // The list is extended in memory instead of rereading the folder, so it keeps the
            // trimmed name.
            CmbExistingConfig = CmbExistingConfig.Concat(new[] { Txt_Config.Trim() }).ToList();
            SaveBtn_Enable = false;
        }

        private void UpdateConfig(object parameter)
        {
            if (ErrorMessage())
                return;
            SaveConfig(SelectedExistingConfig);
            UpdateBtn_Enable = false;
        }

        private void DeleteConf(object parameter)
        {
            if (System.Windows.Forms.MessageBox.Show("Are you sure you want to delete this configuration ?", "Message", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                return;
            File.Delete(ConfigPath(SelectedExistingConfig));
            // Runs before the selection is reset, while SelectedExistingConfig still holds the
            // deleted name.
            CmbExistingConfig = CmbExistingConfig.Where(cmbText => cmbText != SelectedExistingConfig).ToList();
            SelectedExistingConfig = "None";
        }
        #endregion
    }
}

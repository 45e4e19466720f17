using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Xml.Serialization;

namespace GalriDor.ViewModel
{
    /// <summary>
    /// Named configurations of a screen, saved as XML files of T in its own folder.
    /// </summary>
    public abstract class ConfigViewModelBase<T> : ViewModelBase where T : new()
    {
        protected T _data = new T();
        private readonly string _folderName;

        protected ConfigViewModelBase(string folderName)
        {
            _folderName = folderName;
            OKBtnCommand = new RelayCommand(OK);
            SaveBtnCommand = new RelayCommand(AddnewConfig);
            UpdateBtnCommand = new RelayCommand(UpdateConfig);
            DeleteBtnCommand = new RelayCommand(DeleteConf);
            CmbExistingConfig = SetComboBox(Directory.GetFiles(CommonData.CommonDataObj.GetFolderPath(folderName), "*.config").Select(Path.GetFileNameWithoutExtension).ToList());
            SelectedExistingConfig = "None";
        }

        public ICommand OKBtnCommand { get; set; }
        public ICommand SaveBtnCommand { get; set; }
        public ICommand UpdateBtnCommand { get; set; }
        public ICommand DeleteBtnCommand { get; set; }
        public List<string> CmbExistingConfig { get => Get<List<string>>(); set => Set(value); }
        public string SelectedExistingConfig { get => Get<string>() ?? "None"; set => Set(value); }
        public bool CreateConfig_Checkbox { get => Get<bool>(); set => Set(value); }
        public string Txt_Config { get => Get<string>(); set => Set(value); }
        public bool SaveBtn_Enable { get => Get<bool>(); set => Set(value); }
        public bool UpdateBtn_Enable { get => Get<bool>(); set => Set(value); }
        public bool Deletebtn_Enable { get => Get<bool>(); set => Set(value); }

        protected abstract void OK(object parameter);

        public abstract bool ErrorMessage();

        /// <summary>
        /// Fills the lists the loaded configuration's choices are picked from.
        /// </summary>
        protected virtual void ConfigLoaded(T data)
        {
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
            SaveBtn_Enable = !string.IsNullOrWhiteSpace(Txt_Config) && !CmbExistingConfig.Any(cmbText => cmbText.ToLower() == Txt_Config.Trim().ToLower());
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
                using (var stream = File.OpenRead(ConfigPath(SelectedExistingConfig)))
                {
                    var data = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                    ConfigLoaded(data);
                    _data = data;
                }
                RaisePropertyChanged(string.Empty);
            }
            UpdateBtn_Enable = false;
        }

        private void SaveConfig(string configName)
        {
            using (var stream = File.Create(ConfigPath(configName)))
                new XmlSerializer(typeof(T)).Serialize(stream, _data);
        }

        private void AddnewConfig(object parameter)
        {
            if (ErrorMessage())
                return;
            SaveConfig(Txt_Config.Trim());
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
            CmbExistingConfig = CmbExistingConfig.Where(cmbText => cmbText != SelectedExistingConfig).ToList();
            SelectedExistingConfig = "None";
        }
    }
}

/*
 * Drives the small helper window shown while the user picks elements for the Parameter Setter. The
 * constructor creates the finish and selection external events on the main view model and raises
 * the selection event at once. The Cancel and Finish buttons both end in `CloseHelper`, which
 * records the choice, prepares a delayed ENTER keystroke, raises the finish event and closes the
 * window. `isClosed` and `_buttonAction` hold that outcome on the instance, which is also
 * published through the static field.
 */
using DOT_Tool_Utils.CommonData;
using DOT_Tool_Utils.Extension;
using GalriDor.Externalevent;
using System.Windows.Input;

namespace GalriDor.ViewModel
{
    public class ParameterSetterHelperViewModel : ViewModelBase
    {
        private MainWindowViewModel _mainWindowViewModel;
        public MainWindow _mainWindow;
        /// <summary>
        /// Static handle to the most recently constructed helper; each new instance replaces it.
        /// </summary>
        public static ParameterSetterHelperViewModel parameterSetterHelperViewModel;
        private ParameterSetterViewModel _parameterSetterViewModel;
        public HelperButtonAction _buttonAction;
        public bool isClosed;
        private string _lblCount;

        #region Constructors
        public ParameterSetterHelperViewModel(MainWindowViewModel mainVM, MainWindow mainWindow, ParameterSetterViewModel parameterSetterViewModel)
        {
            _mainWindowViewModel = mainVM;
            _mainWindow = mainWindow;
            parameterSetterHelperViewModel = this;
            _parameterSetterViewModel = parameterSetterViewModel;
            CancelBtnCommand = new RelayCommand(o => CloseHelper(HelperButtonAction.Cancel));
            FinishBtnCommand = new RelayCommand(o => CloseHelper(HelperButtonAction.Finish));
            mainVM._paramValueSetter_FinishEvent = new ParamValueSetter_FinishEvent();
            mainVM._paramValueSetter_SelectionEvent = new ParamValueSetter_SelectionEvent();
            // The pick starts as soon as the helper is built, so both events must exist before
            // this line.
            mainVM._paramValueSetter_SelectionEvent.Raise(this, CommonDataObj.uiApp, HelperButtonAction.Finish, parameterSetterViewModel);
            mainVM.Title = mainWindow.Title = "Parameter Setter - DOT Tool";
            mainWindow.Height = 140; mainWindow.Width = 270;
        }
        #endregion

        #region Properties
        public string LblCount { get => _lblCount; set { _lblCount = value; RaisePropertyChanged("LblCount"); } }
        #endregion

        #region ICommands
        public ICommand CancelBtnCommand { get; set; }
        public ICommand FinishBtnCommand { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Ends the pending pick (ENTER once this window is closed) and hands the selection back to the Parameter Setter.
        /// </summary>
        private void CloseHelper(HelperButtonAction buttonAction)
        {
            // Set before the finish event is raised, so anything reading this instance during that
            // event sees the final state.
            isClosed = true;
            _buttonAction = buttonAction;
            // `AutoReset` false makes the timer fire at most once, 500 ms after it is started.
            CommonDataObj.timer = new System.Timers.Timer(500) { AutoReset = false };
            CommonDataObj.timer.Elapsed += (timerSender, e) =>
            {
                CommonDataObj.GetRevitHandle();
                System.Windows.Forms.SendKeys.SendWait("{ENTER}");
                // The timer is already one-shot; stopping it inside the handler only keeps it from
                // firing again.
                CommonDataObj.timer.Stop();
            };
            // Passes which button was pressed, so the receiving code can tell Cancel from Finish.
            _mainWindowViewModel._paramValueSetter_FinishEvent.Raise(this, CommonDataObj.uiApp, buttonAction, _parameterSetterViewModel);
            _mainWindow.Close();
        }
        #endregion
    }
}

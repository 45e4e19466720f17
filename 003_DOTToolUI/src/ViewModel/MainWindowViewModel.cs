/*
 * Holds the view model for the main window and picks the one child view model to show from the
 * push button that opened it. The button constructor builds that child, handing it this instance
 * and the window, and CurrentViewModel exposes it with change notification when it is replaced.
 * SetOwner attaches a WPF window to a native owner handle.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using GalriDor.Externalevent;

namespace GalriDor.ViewModel
{

    public class MainWindowViewModel : ViewModelBase
    {

        private ViewModelBase _currentViewModel;
        public ParamValueSetter_FinishEvent _paramValueSetter_FinishEvent;
        public ParamValueSetter_SelectionEvent _paramValueSetter_SelectionEvent;

        public MainWindow Window;

        public MainWindowViewModel(MainWindow window)
        {
            this.Window = window;
        }

        /// <summary>
        /// If pushButton matches none of the five listed values, _currentViewModel stays null. This
        /// constructor sets neither Window nor _mainWindow.
        /// </summary>
        public MainWindowViewModel(MainWindow mainWindow, Common.DOT_PushButton pushButton)
        {
            if ( pushButton == Common.DOT_PushButton.FamilyConfigurator)
            {
                this._currentViewModel = new FamilyConfiguratorViewModel(this, mainWindow);
            }

            else if (pushButton == Common.DOT_PushButton.ManualMapperSettings)
                _currentViewModel = new ManualMapperSettingsViewModel(this, mainWindow);
                else if (pushButton == Common.DOT_PushButton.ParameterSetter)
                    _currentViewModel = new ParameterSetterViewModel(this, mainWindow);
                else if (pushButton == Common.DOT_PushButton.ProximityParameterMapper)
                    _currentViewModel = new ProximityParameterMapperViewModel(this, mainWindow);
                else if (pushButton == Common.DOT_PushButton.RenumberParameter)
                    _currentViewModel = new RenumberParameterViewModel(this, mainWindow);
        }

        public ViewModelBase CurrentViewModel
        {
            get
            {
                return _currentViewModel;
            }
            set
            {
                _currentViewModel = value;
                // The notice is raised after the field is updated, so listeners that read the
                // property get the new value.
                RaisePropertyChanged(nameof(CurrentViewModel));
            }
        }
        public MainWindow _mainWindow { get; set; }

        /// <summary>
        /// WindowInteropHelper lets a native handle, not only a WPF Window, become wnd's owner.
        /// </summary>
        public void SetOwner(System.Windows.Window wnd, IntPtr ptr)
        {
            WindowInteropHelper helper = new WindowInteropHelper(wnd);
            helper.Owner = ptr;
        }

        public string Title { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public MainWindowViewModel()
        {
        }
    }
}

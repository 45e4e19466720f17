/*
 * Hosts a WPF window whose view model is built from this window and the button that opened it. If
 * this window belongs to the parameter-setter or renumber helper view model, it greys out its
 * system-menu Close item when it loads. It also starts the shared timer when it closes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using GalriDor.ViewModel;
using GalriDor.Common;
using static DOT_Tool_Utils.CommonData.CommonDataObj;
using System.Windows.Controls;
using DataGrid = System.Windows.Controls.DataGrid;
using MessageBox = System.Windows.MessageBox;

namespace GalriDor
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Win32 imports used to reach and change the window's system menu, the title-bar menu that
        /// holds Close.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        private static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        /// <summary>
        /// MF_GRAYED disables and greys a menu item, and SC_CLOSE is the system command ID for
        /// Close.
        /// </summary>
        const uint MF_GRAYED = 0x00000001;
        const uint SC_CLOSE = 0xF060;


        public MainWindowViewModel _mainvm = null;

        public MainWindow(DOT_PushButton pushButton)
        {
            InitializeComponent();
            // The view model gets this window so it can act on it directly.
            _mainvm = new MainWindowViewModel(this,pushButton);
            this.DataContext = _mainvm;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Each helper view model keeps a static instance and the window it owns. Only that
            // window starts the timer when it closes, and other windows do nothing.
            if (ViewModel.ParameterSetterHelperViewModel.parameterSetterHelperViewModel != null && this == ViewModel.ParameterSetterHelperViewModel.parameterSetterHelperViewModel._mainWindow)
            {
                timer.Start();
            }
            else if (ViewModel.RenumberParameterHelperViewModel.renumberParameterHelperViewModel != null && this == ViewModel.RenumberParameterHelperViewModel.renumberParameterHelperViewModel._mainWindow)
            {
                timer.Start();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if ((ViewModel.ParameterSetterHelperViewModel.parameterSetterHelperViewModel != null &&
                this == ViewModel.ParameterSetterHelperViewModel.parameterSetterHelperViewModel._mainWindow) ||
                (ViewModel.RenumberParameterHelperViewModel.renumberParameterHelperViewModel != null &&
                 this == ViewModel.RenumberParameterHelperViewModel.renumberParameterHelperViewModel._mainWindow))
            {
                // The native handle exists once the window has loaded. Passing false to
                // GetSystemMenu returns the window's current menu instead of resetting it.
                IntPtr hWnd = new WindowInteropHelper(this).Handle;
                IntPtr hMenu = GetSystemMenu(hWnd, false);
                EnableMenuItem(hMenu, SC_CLOSE, MF_GRAYED);
            }
        }
    }
}

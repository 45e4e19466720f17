/*
 * Backs a small window that steps through family-and-type labels held by a
 * FamilyConfiguratorViewModel. The constructor stores the windows and the configurator, wires the
 * Previous and Next commands, shows the first label, then shrinks the main window and moves it to
 * the top left of the work area. Each step moves a wrapping index over positions 0 to 5, shows
 * that label, splits it into family and type names at its first dash, and raises a shared external
 * event handler with this instance, the Revit UI application and the configurator. Errors in these
 * steps are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using EvtaRia;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalriDor.Common;
using static GalriDor.Common.UI_Common;
using GalriDor.Externalevent;
using GalriDor.View;
using DOT_Tool_Utils.CommonData;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Path = System.IO.Path;
using Task = System.Threading.Tasks.Task;

namespace GalriDor.ViewModel
{
    public class FamilyConfiguratorHelperViewModel : ViewModelBase
    {
        private MainWindowViewModel _mainVM;
        public MainWindow _mainWindow;
        public List<string> _familyNames = null;
        private FamilyConfiguratorViewModel _familyConfiguratorViewModel = null;
        /// <summary>
        /// Position in SelectedFamilyTypeValue; the handlers keep it within 0 to 5.
        /// </summary>
        private int _familyTypeIndex = 0;


        private string _familyTypeTxt;
        /// <summary>
        /// Set by the constructor, so it refers to the most recently built instance.
        /// </summary>
        public static FamilyConfiguratorHelperViewModel _familyConfiguratorHelperViewModel;

        public string familyName;
        public string typeName;
        public string familyandTypeName;

        public FamilySymbol familyfound;
        public FamilyConfiguratorHelperViewModel(MainWindowViewModel mainVM, MainWindow mainWindow,
            FamilyConfiguratorViewModel familyConfiguratorViewModel)
        {
            _mainVM = mainVM;
            _mainWindow = mainWindow;
            new LogWriter_Error();

            _familyConfiguratorViewModel = familyConfiguratorViewModel;


            // The commands are created before BindData, so they exist by the time the window is
            // resized.
            _familyConfiguratorHelperViewModel = this;
            PreviousBtnCommand = new RelayCommand(this.PreviousBtnHandler);
            NextBtnCommand = new RelayCommand(this.NextBtnHandler);
            
            BindData();
            
            SetWindowProperties();
        }

        public string FamilyTypeTxt
        {
            get => _familyTypeTxt;
            set
            {
                _familyTypeTxt = value;
                RaisePropertyChanged(nameof(FamilyTypeTxt));

            }
        }
        public System.Windows.Input.ICommand PreviousBtnCommand { get; set; }
        public System.Windows.Input.ICommand NextBtnCommand { get; set; }

        public void BindData()
        {
            try
            {
                // Reads position 0 on the first call; a list that is too short throws, and the
                // exception is logged instead of failing construction.
                FamilyTypeTxt = _familyConfiguratorViewModel.SelectedFamilyTypeValue[_familyTypeIndex];
                SplitFamilyTypeText();
            }
            catch (Exception ex)
            {
                EvtaRia.LogWriter_Error.LogWriter?.Invoke(ex, "ERROR_LOGFILE_NAME",
                    CommonDataObj.GetErrorLogDirectory());
            }

        }

        

        public void PreviousBtnHandler(object obj)
        {
            try
            {
                // Stepping back from 0 wraps to 5, so the cycle is 0, 5, 4, …, 1, 0.
                if (_familyTypeIndex == 0)
                {
                    _familyTypeIndex = 5;


                }

                else if (_familyTypeIndex != 0)
                    _familyTypeIndex--;
                // The label and the split names are updated before the event is raised, so the
                // instance passed to it holds the current selection.
                FamilyTypeTxt = _familyConfiguratorViewModel.SelectedFamilyTypeValue[_familyTypeIndex];
                SplitFamilyTypeText();
                UICommonData.eventHandlerWithFamily.Raise(this, CommonDataObj.uiApp, _familyConfiguratorViewModel);
            }
            catch (Exception ex)
            {
                EvtaRia.LogWriter_Error.LogWriter?.Invoke(ex, "ERROR_LOGFILE_NAME",
                    CommonDataObj.GetErrorLogDirectory());
            }
        }

        public void NextBtnHandler(object obj)
        {
            try
            {
                // Stepping forward from 5 wraps to 0.
                if (_familyTypeIndex != 5)
                {
                    _familyTypeIndex += 1;
                }
                else if (_familyTypeIndex == 5)
                    _familyTypeIndex = 0;
                FamilyTypeTxt = _familyConfiguratorViewModel.SelectedFamilyTypeValue[_familyTypeIndex];
                SplitFamilyTypeText();
                UICommonData.eventHandlerWithFamily.Raise(this, CommonDataObj.uiApp, _familyConfiguratorViewModel);
            }
            catch (Exception ex)
            {
                EvtaRia.LogWriter_Error.LogWriter?.Invoke(ex, "ERROR_LOGFILE_NAME",
                    CommonDataObj.GetErrorLogDirectory());
            }
        }
        public void SplitFamilyTypeText()
        {
            try
            {

                // Example: "Door - Single" gives familyandTypeName "Door - Single". The dash is at
                // index 5, so familyName is "Door " trimmed to "Door". Skipping two characters
                // starts typeName at index 7, giving "Single". Only the first dash counts, so any
                // later dashes stay in typeName.
                familyandTypeName = FamilyTypeTxt.Trim();
                // With no dash, IndexOf returns -1 and Substring throws. familyandTypeName is
                // already updated, but familyName and typeName keep their old values.
                familyName = FamilyTypeTxt.Substring(0, FamilyTypeTxt.IndexOf("-"));
                familyName = familyName.Trim();
                typeName = FamilyTypeTxt.Substring((FamilyTypeTxt.IndexOf("-") + 2));
                typeName= typeName.Trim();

            }
            catch (Exception ex)
            {
                EvtaRia.LogWriter_Error.LogWriter?.Invoke(ex, "ERROR_LOGFILE_NAME",
                    CommonDataObj.GetErrorLogDirectory());

            }
        }

        private void SetWindowProperties()
        {
            _mainVM.Title = "Family Configurator";
            // The view model and the window both get the same title and size, 270 wide by 150
            // high.
            _mainVM.Height = 150;
            _mainVM.Width = 270;
            _mainWindow.Width = 270;
            _mainWindow.Height = 150;
            _mainWindow.Title = "Family Configurator";
            PlaceWindowAtTopLeft(_mainWindow);
        }

        public void PlaceWindowAtTopLeft(MainWindow mainWindow)
        {
            // The work area is the primary screen minus the taskbar, so the window is not hidden
            // behind it.
            var workArea = SystemParameters.WorkArea;
            // Left and Top are only used at startup when the location is Manual.
            mainWindow.WindowStartupLocation = WindowStartupLocation.Manual;
            mainWindow.Left = workArea.Left;
            mainWindow.Top = workArea.Top;
        }



    }
}

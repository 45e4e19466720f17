/*
 * Builds the grid of Revit link instances for the "Pick Revit link" window and turns the user's
 * ticked rows into the input of a proximity-parameter external event. The constructor stores the
 * link list, mapper and element collection, creates the commands and both external events, then
 * fills the grid and sizes and places the window. The header checkbox handlers and OK command all
 * work on LinkElementDataList, reassigning it after changes so the binding refreshes. OK with
 * nothing ticked shows a red warning for five seconds; otherwise it closes the window, converts
 * the ticked rows back to ElementIds and raises the event.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using Application = Autodesk.Revit.ApplicationServices.Application;
using DataGrid = System.Windows.Controls.DataGrid;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
using Timer = System.Windows.Forms.Timer;
using System.Windows;
using GalriDor.Common;
using GalriDor.Externalevent;
using GalriDor.View;
using DOT_Tool_Utils;
using System.Collections.ObjectModel;
using EvtaRia;

namespace GalriDor.ViewModel
{
    public class ProximityLinkModelViewModel : ViewModelBase
    {
        MainWindowViewModel _mainVM;
        public MainWindow _mainWindow;
        UIApplication _uiApp;
        public System.Action OKBtnAction;
        public string _destinationParam;
        /// <summary>
        /// Each tuple pairs a link's display name with its ElementId; BindData turns each into one
        /// grid row.
        /// </summary>
        List<Tuple<string, ElementId>> _RvtLinkMnames = new List<Tuple<string, ElementId>>();
        ProximityParameterMapperViewModel _proximityParameterMapper;
        private Brush _lblWarning_Foreground;
        private string _lblWarning;
        private List<ElementId> _LElemntIds;
        private ExternalEvent_HighlightElement _exHighLightEvent;
        private ProximityParameter_ExternalEvents _ExternalEventProximityParam;
        /// <summary>
        /// Not read here; it is handed unchanged to the proximity external event on OK.
        /// </summary>
        private List<Tuple<string, int, List<string>>> _dicElementColl;
        private List<LinkElementData> _linkElementDataList = new List<LinkElementData>();
        private Visibility _lblWarning_Visibility = Visibility.Collapsed;
        public ProximityLinkModelViewModel(MainWindowViewModel mainVM, MainWindow mainWindow, UIApplication uiApp, List<Tuple<string, ElementId>> rvtlinkName, ProximityParameterMapperViewModel proximityParameterMapper, List<Tuple<string, int, List<string>>> dicElementColl)
        {
            _mainVM = mainVM;
            _mainWindow = mainWindow;
            // The instance is not kept; catch blocks below call the static
            // LogWriter_Error.LogWriter delegate through ?.Invoke, so a null delegate skips
            // logging.
            new LogWriter_Error();
            _uiApp = uiApp;
            _RvtLinkMnames = rvtlinkName;
            _proximityParameterMapper = proximityParameterMapper;
            _dicElementColl = dicElementColl;
            ShowBtnCommand = new RelayCommand(ShowBtnAction, null);
            OKBtnCommand = new RelayCommand(OKBtnCommandAction, null);
            _exHighLightEvent = new ExternalEvent_HighlightElement();
            _ExternalEventProximityParam = new ProximityParameter_ExternalEvents();
            // BindData relies on _RvtLinkMnames and SettingForm on _mainWindow, so both must be
            // assigned before these calls.
            BindData();
            SettingForm();
        }

        public ICommand OKBtnCommand { get; set; }
        public ICommand ShowBtnCommand { get; set; }

        public List<LinkElementData> LinkElementDataList
        {
            get
            {
                return _linkElementDataList;
            }

            set
            {
                _linkElementDataList = value;
                RaisePropertyChanged("LinkElementDataList");
            }
        }

        public Brush LblWarning_Foreground
        {
            get
            {
                return _lblWarning_Foreground;
            }

            set
            {
                _lblWarning_Foreground = value;
                RaisePropertyChanged("LblWarning_Foreground");
            }
        }

        public string LblWarning
        {
            get
            {
                return _lblWarning;
            }

            set
            {
                _lblWarning = value;
                RaisePropertyChanged("LblWarning");
            }
        }

        public Visibility LblWarning_Visibility
        {
            get
            {
                return _lblWarning_Visibility;
            }

            set
            {
                _lblWarning_Visibility = value;
                RaisePropertyChanged("LblWarning_Visibility");
            }
        }

        public void BindData()
        {
            List<LinkElementData> linksModelNames = new List<LinkElementData>();
            // Rows are numbered from 1 in input order, so the first link shows "1".
            int Sno = 0;
            foreach (var l in _RvtLinkMnames)
            {
                linksModelNames.Add(new LinkElementData { number = (Sno + 1).ToString(), name = GetLinkModelName(l.Item1), elementId = l.Item2.ToString() });
                Sno++;
            }
            // Clearing the property first means the grid sees a different value on each assignment
            // and reloads its rows.
            LinkElementDataList = null;
            LinkElementDataList = linksModelNames;
        }

        public string GetLinkModelName(string name)
        {
            // Keeps text up to three characters past the first colon: "Arch.rvt : 1 : loc" has ':'
            // at index 9, so Substring(0, 13) gives "Arch.rvt : 1 ", trimmed to "Arch.rvt : 1".
            // With no colon the length is 3; a name too short for the length throws
            // ArgumentOutOfRangeException, which this method does not catch.
            var strName = name.Substring(0, name.IndexOf(':') + 4);
            return strName.Trim();
        }

        private void ShowBtnAction(object obj)
        {
            try
            {
                // With no row selected SelectedItem is null and the cast gives null, so the next
                // line throws; the catch logs it.
                var selectElementObj = (LinkElementData)ProximityLinkModelView.dataGrid.SelectedItem;
                var elementId = selectElementObj.elementId;
                // Passes the id as the string stored by BindData, with the shared CommonData
                // UIApplication rather than _uiApp.
                _exHighLightEvent.Raise(this, CommonData.CommonDataObj.uiApp, elementId);
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, "GalriDor.ViewModel.ProximityLinkModelViewModel.ShowBtnAction",CommonData.CommonDataObj.GetErrorLogDirectory());
            }
        }
        /// <summary>
        /// Ticks every row currently in the grid's ItemsSource by matching elementId strings
        /// against LinkElementDataList.
        /// </summary>
        public void Headerchkbx_Checked_Handler(DataGrid datagrid1)
        {
            try
            {
                foreach (LinkElementData dataObj in datagrid1.ItemsSource)
                {
                    foreach (var data in LinkElementDataList)
                    {
                        if (dataObj.elementId == data.elementId)
                        {
                            data.Checked = true;
                        }
                    }
                }
                // ToList makes a new list instance so the setter raises PropertyChanged and the
                // grid redraws the new Checked values.
                LinkElementDataList = LinkElementDataList.ToList();

            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, "GalriDor.ViewModel.ProximityLinkModelViewModel.Headerchkbx_Checked_Handler", CommonData.CommonDataObj.GetErrorLogDirectory());
            }
        }
        /// <summary>
        /// Mirror of the checked handler: clears Checked on every matching row.
        /// </summary>
        public void Headerchkbx_UnChecked_Handler(DataGrid datagrid1)
        {
            try
            {
                foreach (LinkElementData dataObj in datagrid1.ItemsSource)
                {
                    foreach (var data in LinkElementDataList)
                    {
                        if (dataObj.elementId == data.elementId)
                        {
                            data.Checked = false;
                        }
                    }
                }
                LinkElementDataList = LinkElementDataList.ToList();

            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, "GalriDor.ViewModel.ProximityLinkModelViewModel.Headerchkbx_UnChecked_Handler", CommonData.CommonDataObj.GetErrorLogDirectory());
            }
        }

        private void OKBtnCommandAction(object obj)
        {
            // Rebuilt on every OK click, so ids from an earlier click are not carried over.
            _LElemntIds = new List<ElementId>();
            var checkedLinks = LinkElementDataList.Where(LinkElementObj => LinkElementObj.Checked == true).ToList();
            if (checkedLinks.Count == 0)
            {
                // The window stays open so the user can tick a row and press OK again.
                LblVisibility();
            }
            else
            {
                // The window is closed before the event is raised, so it is gone while the event
                // runs.
                _mainWindow.Close();
                foreach (var dataObj in checkedLinks)
                {
                    var eIdStr = dataObj.elementId;
                    // elementId came from ElementId.ToString() in BindData; a non-numeric value
                    // throws here, outside any try block.
                    int eId = int.Parse(eIdStr);
                    _LElemntIds.Add(new ElementId(eId));
                }
              // Only raised when at least one id was parsed.
              if(_LElemntIds.Any())
                _ExternalEventProximityParam.Raise(this, _uiApp, _LElemntIds, _proximityParameterMapper, _dicElementColl);
            }          
        }
        public void LblVisibility()
        {
            LblWarning_Visibility = Visibility.Visible;
            LblWarning = "Please select atleast one element";
            LblWarning_Foreground = new SolidColorBrush(Colors.Red);
            // A Windows Forms timer ticks on the UI thread; a new one is created per call, and
            // stopping it in its first tick hides the label once after 5000 ms.
            Timer timer = new Timer { Interval = 5000 };
            timer.Tick += (s, args) => { LblWarning_Visibility = Visibility.Collapsed; timer.Stop(); };
            timer.Start();
        }

        private void SettingForm()
        {
            // The window grows to fit the grid and buttons instead of keeping a fixed size.
            _mainWindow.SizeToContent = SizeToContent.WidthAndHeight;
            _mainWindow.Title = "Pick Revit link";
            PlaceWindowAtTopLeft(_mainWindow);
        }

        public void PlaceWindowAtTopLeft(MainWindow mainWindow)
        {
            // WorkArea excludes the taskbar, so the window's corner lands at the usable top-left
            // of the primary screen.
            System.Windows.Rect workingArea = System.Windows.SystemParameters.WorkArea;
            // Manual is required for Left and Top to take effect instead of the default start
            // position.
            mainWindow.WindowStartupLocation = WindowStartupLocation.Manual;
            mainWindow.Left = workingArea.Left;
            mainWindow.Top = workingArea.Top;
        }
    }
}

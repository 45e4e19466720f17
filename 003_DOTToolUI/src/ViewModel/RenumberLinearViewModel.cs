using EvtaRia;
using Autodesk.Revit.DB;
using GalriDor.Common;
using GalriDor.Externalevent;
using GalriDor.View;
using DOT_Tool_Utils.CommonData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using static GalriDor.Common.UI_Common;
using static DOT_Tool_Utils.ConstantData;

namespace GalriDor.ViewModel
{
    /// <summary>
    /// Represents the view model for the Renumber Linear View.
    /// </summary>
    public class RenumberLinearViewModel : ViewModelBase
    {
        private MainWindowViewModel _mainWindowViewModel;
        public MainWindow _mainWindow;
        private Autodesk.Revit.UI.UIApplication _UIAPP;
        ///<summary>
        ///Numbering param name
        ///</summary> 
        public string _destinationParam;
        /// <summary>
        /// List of numbers for the renumbering process.
        /// </summary>
        private List<string> _numberList;

        /// <summary>
        /// List of element IDs associated with the renumbering process.
        /// </summary>
        private List<string> _elementIdList;
    
        private RenumberParameterViewModel _renumberParameterViewModel;

        /// <summary>
        /// Stores the warning message text.
        /// </summary>
        private string _lblWarning;


        /// <summary>
        /// Stores the warning message foreground color.
        /// </summary>
        private Brush _lblWarningForeground;

        public ICommand UpArrowBtnCommand { get; set; }
        public ICommand OKBtnCommand { get; set; }

        public ICommand DownArrowBtnCommand { get; set; }

        public ICommand ShowBtnCommand { get; set; }

        private RenumberLinear_ExternalEvents _myExternalEvent;

        private ExternalEvent_HighlightElement _ExternalEvent_HighlightElement;

        private List<LinearElementData> _SortedLinearElementDatalst;

        private List<LinearElementData> _linearElementDataList = new List<LinearElementData>();
        public List<LinearElementData> LinearElementDataList
        {
            get
            {
                return _linearElementDataList;
            }
            set
            {
                _linearElementDataList = value;
                RaisePropertyChanged("LinearElementDataList");
            }
        }
        private Visibility _lblWarning_Visibility = Visibility.Collapsed;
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

        public Brush LblWarning_Foreground
        {
            get
            {
                return _lblWarningForeground;
            }
            set
            {
                _lblWarningForeground = value;
                RaisePropertyChanged("LblWarning_Foreground");
            }
        }

        public RenumberLinearViewModel(MainWindowViewModel mainVM,MainWindow mainWindow, Autodesk.Revit.UI.UIApplication uiApp,RenumberParameterViewModel renumberParameterViewModel, List<string> numbers, List<string> elementIds, string destinationParam)
        {
            _mainWindowViewModel = mainVM;
            this._mainWindow = mainWindow;
            new LogWriter_Error();
            _UIAPP = uiApp;
            // Numbers are trimmed to the number of element IDs, so every number has an ID at the
            // same index. For example, 10 numbers and 4 IDs keep the first 4 numbers.
            _numberList = numbers.Skip(0).Take(elementIds.Count).ToList();
            _elementIdList = elementIds;
            _destinationParam = destinationParam;
            this._renumberParameterViewModel = renumberParameterViewModel;
            UpArrowBtnCommand = new RelayCommand(UpArrowBtnCommandHandler);
            DownArrowBtnCommand = new RelayCommand(DownArrowBtnCommandHandler);
            ShowBtnCommand = new RelayCommand(ShowBtnCommandHandler);
            OKBtnCommand = new RelayCommand(OkBtnCommandHandler);
            BindData();
            DisplayWindow();
            // Binding and window setup run before the external events exist. The events are used
            // only later, from the button commands.
            _myExternalEvent = new RenumberLinear_ExternalEvents();
            _ExternalEvent_HighlightElement = new ExternalEvent_HighlightElement();
        }
        /// <summary>
        /// Binds the stored numbers and element IDs to the element list.
        /// </summary>
        public void BindData()
        {
            SortAndBindData(_numberList, _elementIdList);
        }
        /// <summary>
        /// Up restores the stored order. _numberList itself is never reordered.
        /// </summary>
        private void UpArrowBtnCommandHandler(object parameter)
        {
            SortAndBindData(_numberList, _elementIdList);
        }
        /// <summary>
        /// Binds the given numbers and element IDs to the element list.
        /// </summary>
        private void SortAndBindData(List<string> numbers, List<string> elementIds)
        {
            List<LinearElementData> linearElementList = new List<LinearElementData>();
            var counter = 0;
            foreach (string number in numbers)
            {
                // numbers is never longer than elementIds (see the constructor), so
                // elementIds[counter] stays in range.
                linearElementList.Add(new LinearElementData { number = number, elementId = elementIds[counter], name = getTypeName(elementIds[counter]) });
                counter++;
            }
            // Setting null first raises a separate change, so the grid drops its old source before
            // the new list arrives.
            LinearElementDataList = null;
            LinearElementDataList = linearElementList;
        }
        /// <summary>
        /// Gets the type name of an element based on its ID.
        /// </summary>
        /// <param name="elementId">The ID of the element.</param>
        /// <returns>The type name of the element.</returns>
        public string getTypeName(string elementId)
        {
            string typeName = string.Empty;
            string numberingParamValue = string.Empty;

            try
            {
                // A non-numeric ID throws here. The catch below logs it and an empty name is
                // returned.
                var elementID = int.Parse(elementId);
                var id = new ElementId(elementID);
                var element = CommonDataObj.uiApp.ActiveUIDocument.Document.GetElement(id);
                string elementName = element.Name;
                // Rooms and spaces show the value of their "Number" parameter. Other categories
                // show the family name and the element name. An element that is not a
                // FamilyInstance fails at the Symbol access and ends in the catch.
                if (UICommonData.renumberParameterSetting.DestEleType == Room)
                {
                    var numberParam = element.GetParameters("Number").FirstOrDefault();
                    if (numberParam != null)
                    {
                        numberingParamValue = numberParam.AsString();
                        typeName = "Room: " + numberingParamValue;
                    }
                }
                else if (UICommonData.renumberParameterSetting.DestEleType == Space)
                {
                    var numberParam = element.GetParameters("Number").FirstOrDefault();
                    if (numberParam != null)
                    {
                        numberingParamValue = numberParam.AsString();
                        typeName = "Space " + ": " + numberingParamValue;
                    }
                }
                else
                {
                    FamilyInstance familyInstance = element as FamilyInstance;
                    FamilySymbol familySymbol = familyInstance.Symbol;
                    Family family = familySymbol.Family;
                    string familyName = family.Name;
                    typeName = familyName + ": " + elementName;
                }
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, $"Log File: {ex}", CommonDataObj.GetErrorLogDirectory());
            }
            return typeName;
        }
        /// <summary>
        /// Handles the "Down Arrow" command and binds the numbers in reverse order.
        /// </summary>
        private void DownArrowBtnCommandHandler(object parameter)
        {
            // The reversal works on a copy, so _numberList keeps its original order. Numbers 1,2,3
            // against IDs A,B,C bind as A=3, B=2, C=1.
            List<string> reversedNumbers = new List<string>();
            reversedNumbers.AddRange(_numberList);
            reversedNumbers.Reverse();
            SortAndBindData(reversedNumbers, _elementIdList);
        }
        /// <summary>
        /// Handles the click event of the "Show" button and raises an external event to highlight the selected element in Revit.
        /// </summary>
        private void ShowBtnCommandHandler(object parameter)
        {
            // The selection is read from the view's static grid, not from a bound property.
            LinearElementData selectedData = (GalriDor.View.RenumberLinearView.dataGrid.SelectedItem as LinearElementData);
            if (selectedData != null)
            {
                _ExternalEvent_HighlightElement.Raise(this, CommonDataObj.uiApp, selectedData.elementId);
            }
            else
            {
                LblVisibility();
            }
        }

        #region ---------------->Public Methods<-------------------

        /// <summary>
        /// Shows the warning label for five seconds.
        /// </summary>
        public void LblVisibility()
        {
            LblWarning_Visibility = Visibility.Visible;
            LblWarning = "Please select any numbering element to show.";
            LblWarning_Foreground = new SolidColorBrush(Colors.Red);

            // A new Windows Forms timer is created per call and ticks on the UI thread. It stops
            // in its first tick, so the label hides once after five seconds; the text and colour
            // stay set.
            Timer displayTimer = new Timer();
            displayTimer.Interval = 5000; // 5000 ms = 5 second
            displayTimer.Tick += (s, e) =>
            {
                LblWarning_Visibility = System.Windows.Visibility.Collapsed;
                displayTimer.Stop();
            };
            displayTimer.Start();
        }

        /// <summary>
        /// Handles the click event of the "OK" button and raises an external event to initiate the renumbering process in Revit.
        /// </summary>
        private void OkBtnCommandHandler(object parameter)
        {
            _SortedLinearElementDatalst = new List<LinearElementData>();
            // Rows are read from the grid's Items, so the order sent on is the order currently
            // shown. Only number and elementId are copied; name is not.
            foreach (var item in GalriDor.View.RenumberLinearView.dataGrid.Items)
            {
                LinearElementData linearElementData = new LinearElementData();
                linearElementData.number = (item as LinearElementData).number;
                linearElementData.elementId = (item as LinearElementData).elementId;
                _SortedLinearElementDatalst.Add(linearElementData);
            }

            // Nothing is raised when the grid has no rows.
            if (_SortedLinearElementDatalst.Any())
			{
                _myExternalEvent.Raise(this, _UIAPP, _SortedLinearElementDatalst,_renumberParameterViewModel);
            }
        }
        #endregion
        /// <summary>
        /// Sets up the main window for linear renumbering.
        /// </summary>
        private void DisplayWindow()
		{
            // The window size follows the grid content instead of a fixed size.
            _mainWindow.SizeToContent = SizeToContent.WidthAndHeight;
            _mainWindow.Title = "Linear Renumbering";
            PlaceWindowAtTopLeft(_mainWindow);
        }

		#region -----------------> Place Window At Top Left <-------------------
		/// <summary>
		/// Places the main window at the top-left corner of the work area.
		/// </summary>
		public void PlaceWindowAtTopLeft(MainWindow mainWindow)
        {
            // Get the work area of the primary screen
            var workingArea = SystemParameters.WorkArea;

            // Set the position of the window to the top-left corner of the work area
            mainWindow.WindowStartupLocation = WindowStartupLocation.Manual;
            mainWindow.Left = workingArea.Left;
            mainWindow.Top = workingArea.Top;
        }
        #endregion
	}
}

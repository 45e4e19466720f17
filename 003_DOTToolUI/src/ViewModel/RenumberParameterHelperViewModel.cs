/*
 * Runs a small helper window that stays open while the user picks elements in Revit for
 * renumbering. The constructor stores the numbering settings, creates the external event handlers,
 * and raises either the click-and-go or the zig-zag selection event, depending on the direction,
 * before it sizes and places the window. The dictionary of element IDs and the picked-element list
 * are set only from outside, through write-only setters. Cancel and Finish both set isClosed,
 * prepare a one-shot timer that sends Enter to Revit, raise their external event and close the
 * window.
 */
using EvtaRia;
using GalriDor.Common;
using GalriDor.Externalevent;
using GalriDor.View;
using DOT_Tool_Utils.CommonData;
using DOT_Tool_Utils.Extension;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using static GalriDor.Common.UI_Common;
using static GalriDor.ViewModel.RenumberParameterViewModel;
using static DOT_Tool_Utils.ConstantData;

namespace GalriDor.ViewModel
{
    public class RenumberParameterHelperViewModel : ViewModelBase
    {
        private MainWindowViewModel _mainWindowViewModel;
        public MainWindow _mainWindow;

        /// <summary>
        /// Holds the most recently constructed helper, because the constructor assigns it; creating
        /// a new helper replaces the earlier one.
        /// </summary>
        public static RenumberParameterHelperViewModel renumberParameterHelperViewModel;
        public List<Element> SelectedElements = new List<Element>();
        private EventHandlerWithWinformArg _myExternalEvent;
        private EventHandlerElementSelectionArg _EventHandlerElementSelectionArg;
        private ZigZag_SelectionEvent _ZigZag_SelectionEvent;
        private ZigZag_FinishEvent _ZigZag_FinishEvent;

        private string selectionCountLbl;
        /// <summary>
        /// Stays null until DicElementIds is set, and is passed unchanged to the Cancel event and
        /// to the click-and-go Finish event.
        /// </summary>
        private Dictionary<ElementId, string> dic_elementIds;
        /// <summary>
        /// Assigned only through PickedElements, and read only by the zig-zag Finish event.
        /// </summary>
        private List<Element> pickedElements;

        private RenumberParameterViewModel _renumberParameterViewModel;
        private HelperButtonAction _buttonActon;
        private string hostElementTypeVal;
        /// <summary>
        /// Both Cancel and Finish set this to true before they raise their events; nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool isClosed;
        private SortingFilter _sortingFilter;
        private List<string> numberingListVal;
        public string _destinationParam;
        private Direction _direction;
        private string _title;

        public string LblCount
        {
            get { return selectionCountLbl; }
            set
            {
                selectionCountLbl = value;
                RaisePropertyChanged("LblCount");
            }
        }

        /// <summary>
        /// These are write-only, so the stored dictionary and list can be replaced from outside but
        /// not read back through them.
        /// </summary>
        public Dictionary<ElementId, string> DicElementIds { set { this.dic_elementIds = value; } }
        public List<Element> PickedElements { set { this.pickedElements = value; } }

        public bool IsDisposed { get; set; }

        public ICommand CancelBtnCommand { get; set; }
        public ICommand FinishBtnCommand { get; set; }

        public RenumberParameterHelperViewModel(MainWindowViewModel mainVM, MainWindow mainWindow, RenumberParameterViewModel renumberParameterViewModel,
            Autodesk.Revit.UI.UIApplication uiApp, List<string> numberingList, int elementsCount, string destinationParam, string hostElementType,
            Direction direction, SortingFilter sortingFilter, string title)
        {
            _mainWindowViewModel = mainVM;
            this._mainWindow = mainWindow;
            new LogWriter_Error();
            renumberParameterHelperViewModel = this;
            this._renumberParameterViewModel = renumberParameterViewModel;
            _destinationParam = destinationParam;
            _direction = direction;
            _title = title;
            numberingListVal = numberingList;
            _sortingFilter = sortingFilter;
            hostElementTypeVal = hostElementType;
            CancelBtnCommand = new RelayCommand(CancelBtnCommandHandler);
            FinishBtnCommand = new RelayCommand(FinishBtnCommandHandler);


            _myExternalEvent = new EventHandlerWithWinformArg();
            _EventHandlerElementSelectionArg = new EventHandlerElementSelectionArg();

            _ZigZag_SelectionEvent = new ZigZag_SelectionEvent();
            _ZigZag_FinishEvent = new ZigZag_FinishEvent();

            // A direction other than ClickAndGo or ZigZag raises no selection event, but the
            // window is still sized and shown.
            if (_direction == Direction.ClickAndGo)
            {
                // Only the click-and-go event receives the parent renumbering view model; the
                // zig-zag selection event gets the same settings without it.
                _EventHandlerElementSelectionArg.Raise(this, uiApp, renumberParameterViewModel, numberingList, elementsCount, destinationParam, hostElementType);
            }
            else if (_direction == Direction.ZigZag)
            {
                _ZigZag_SelectionEvent.Raise(this, uiApp, numberingList, elementsCount, destinationParam, hostElementType);
            }

            DisplayWindow();
        }
        /// <summary>
        /// Handles the click event of the "Cancel" button and raises an external event to cancel the renumbering process.
        /// </summary>
        public void CancelBtnCommandHandler(object obj)
        {
            try
            {
                isClosed = true;
                _buttonActon = HelperButtonAction.Cancel;
                // With AutoReset set to false, Elapsed runs only once per start. The timer is
                // stored in the shared CommonDataObj.timer, so each button click replaces the
                // previous timer.
                CommonDataObj.timer = new System.Timers.Timer(500)
                {
                    AutoReset = false
                };
                CommonDataObj.timer.Elapsed += (timerSender, e) =>
                {
                    CommonDataObj.GetRevitHandle();
                    // So it will set the focus to the revit window and enter key press event And after key press event,focus will be set on the Revit window.
                    System.Windows.Forms.SendKeys.SendWait("{ENTER}");
                    CommonDataObj.timer.Stop();
                };
                // Cancel always uses the same event handler whatever the direction is, and passes
                // the Cancel action along with the current direction.
                _myExternalEvent.Raise(this, CommonDataObj.uiApp, dic_elementIds, _buttonActon, _direction);
                _mainWindow.Close();
            }
            catch (Exception exception)
            {
                // If an exception is thrown before Close runs, the error is logged and the helper
                // window stays open.
                LogWriter_Error.LogWriter?.Invoke(exception, $"Log File: {exception}", CommonDataObj.GetErrorLogDirectory());
            }
        }
        /// <summary>
        /// Handles the click event of the "Finish" button and raises an external event to apply the final numbering process.
        /// </summary>
        public void FinishBtnCommandHandler(object obj)
        {
            try
            {
                isClosed = true;
                // The action is stored in the field before the branch, so the click-and-go event
                // receives Finish rather than Cancel.
                _buttonActon = HelperButtonAction.Finish;
                CommonDataObj.timer = new System.Timers.Timer(500)
                {
                    AutoReset = false
                };
                CommonDataObj.timer.Elapsed += (timerSender, e) =>
                {
                    CommonDataObj.GetRevitHandle();
                    // So it will set the focus to the revit window and enter key press event And after key press event,focus will be set on the Revit window.
                    System.Windows.Forms.SendKeys.SendWait("{ENTER}");
                    CommonDataObj.timer.Stop();
                };
                // Click-and-go reuses the Cancel handler with the Finish action. Zig-zag instead
                // hands the numbers, picked elements, destination parameter and sorting filter to
                // its own finish event. Any other direction raises nothing, but the window still
                // closes.
                if (_direction == Direction.ClickAndGo)
                {
                    _myExternalEvent.Raise(this, CommonDataObj.uiApp, dic_elementIds, _buttonActon, _direction);
                }
                else if (_direction == Direction.ZigZag)
                {
                    _ZigZag_FinishEvent.Raise(this, CommonDataObj.uiApp, _renumberParameterViewModel, numberingListVal, pickedElements, _destinationParam, _sortingFilter);
                }
                _mainWindow.Close();
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, $"Log File: {ex}", CommonDataObj.GetErrorLogDirectory());
            }
        }
        /// <summary>
        /// Sets the title and size of the main window.
        /// </summary>
        private void DisplayWindow()
        {
            // The same title and the same fixed 140 by 270 size are set on both the main window
            // view model and the window itself.
            _mainWindowViewModel.Title = _title; _mainWindowViewModel.Height = 140; _mainWindowViewModel.Width = 270;

            _mainWindow.Title = _title; _mainWindow.Height = 140; _mainWindow.Width = 270;
            // Placement comes after the size is set, and it pins the window to the top-left corner
            // instead of centring it.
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
            // The primary screen's work area leaves out the taskbar, so the window is not placed
            // underneath it.
            mainWindow.Left = workingArea.Left;
            mainWindow.Top = workingArea.Top;
        }
        #endregion
    }
}

/*
 * Drives a dialog where the user picks one entry, and the list it shows depends on the source
 * element type held in UI_Common.UICommonData.auto_ProximityParameterMapper.SrcEleType: linear
 * elements, grid intersections or sheets. The constructor stores the documents and ids, wires the
 * three commands, fills the matching list through BindData and UpdateDataGrid, sizes and places
 * the window, and then picks which of three category panels to show. Show either zooms to the
 * highlighted row or selects it in Revit. OK closes the window and runs OKBtnAction only when a
 * row is selected, and Cancel only closes. The selection is read from the static data grids on
 * AutoProximityView, not from bound properties. A missing selection shows a red warning for five
 * seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DOT_Tool_Utils;
using System.Windows;
using GalriDor.Common;
using System.Windows.Controls;
using GalriDor.Externalevent;
using GalriDor.View;
using System.Windows.Threading;
using EvtaRia;
using System.Windows.Forms;

namespace GalriDor.ViewModel
{
    public class AutoProximityViewModel : ViewModelBase
    {
        #region Properites
        private MainWindowViewModel _mainVM = null;
        /// <summary>
        /// Window that hosts this view model. SetWindowProperties sizes and positions it, and both
        /// OK and Cancel close it.
        /// </summary>
        public MainWindow _mainWindow = null;
        /// <summary>
        /// For grid intersections, Show looks up the open UI view whose id matches this view and
        /// zooms it.
        /// </summary>
        public Autodesk.Revit.DB.View activeView = null;
        public bool isClosed = false;

        public string _destinationParam;
        private List<string> _elementIds;
        /// <summary>
        /// Callback run after a valid OK, once the window has already closed. A null value is
        /// allowed.
        /// </summary>
        public Action OKBtnAction;
        public List<LinearElementData> resultCollection;
        
        public static AutoProximityViewModel _autoProximityViewModel = null;
        public Autodesk.Revit.DB.Document _doc;
        /// <summary>
        /// getTypeName resolves every element id against this document. Show, in link mode, uses
        /// UI_Common.UICommonData.linkDoc instead.
        /// </summary>
        public Autodesk.Revit.DB.Document _linkDoc;
        
        /// <summary>
        /// These backing lists start empty, so bindings read an empty list rather than null until
        /// UpdateDataGrid replaces them.
        /// </summary>
        List<LinearElementData> _AutoProximityDataList = new List<LinearElementData>();
        private ExternalEvent_AutoProximityShowElement ExEvt_AutoProximityShowElement;
        List<GridIntersection> _GridIntersectionDataList = new List<GridIntersection>();
        List<SheetElementData> _SheetDataList = new List<SheetElementData>();
        private string _lblWarning;
        /// <summary>
        /// The warning label starts hidden. LblVisibility shows it, and its timer hides it again.
        /// </summary>
        private System.Windows.Visibility _lblWarning_Visibility = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// These three fields start at the default Visibility value, Visible. If the constructor
        /// matches none of its three flags, all three panels stay visible.
        /// </summary>
        private System.Windows.Visibility _GridCat_visibility;
        private System.Windows.Visibility _SheetCat_visibility;
        private System.Windows.Visibility _AllCat_visibility;
        private System.Windows.Media.Brush _lblWarning_Foreground = null;
        #endregion

        #region Constructors
        /// <summary>
        /// _elementIds and _linkDoc must be assigned before BindData runs, because UpdateDataGrid
        /// and getTypeName read them. BindData also runs before any panel visibility is chosen.
        /// </summary>
        public AutoProximityViewModel(MainWindowViewModel mainVM, MainWindow mainWindow, List<string> elementIds, Visibility dataGridVisibilityGrid, Visibility sheetdataGridVisibilityGrid, Visibility gridVisibilityDataGrid, Autodesk.Revit.DB.View view, Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Document linkDoc)
        {
            _mainVM = mainVM;
            _elementIds = elementIds;
            _mainWindow = mainWindow;
            activeView = view;
            _doc = doc;
            _linkDoc = linkDoc;
            // The new instance is created only for what its constructor does and is not kept.
            new LogWriter_Error();
            ShowBtnCommand = new RelayCommand(BtnShowCommand);
            OKBtnCommand = new RelayCommand(BtnOKCommand);
            CancelBtnCommand = new RelayCommand(BtnCancelCommand);
            ExEvt_AutoProximityShowElement = new ExternalEvent_AutoProximityShowElement();
            BindData();
            SetWindowProperties();
            // The flags are tested in order and the first visible one wins. For example, if both
            // the all-categories flag and the sheet flag are Visible, only the all-categories
            // panel is shown.
            if (dataGridVisibilityGrid == Visibility.Visible)
            {
                GridCat_Visibility = Visibility.Collapsed;
                Allcat_Visibility = Visibility.Visible;
                SheetCat_Visibility = Visibility.Collapsed;
            }
            else if (sheetdataGridVisibilityGrid == Visibility.Visible)
            {
                GridCat_Visibility = Visibility.Collapsed;
                Allcat_Visibility = Visibility.Collapsed;
                SheetCat_Visibility = Visibility.Visible;
            }
            else if (gridVisibilityDataGrid == Visibility.Visible)
            {
                GridCat_Visibility = Visibility.Visible;
                Allcat_Visibility = Visibility.Collapsed;
                SheetCat_Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Each setter raises change notification for the whole list. A plain List does not report
        /// item changes, so the grid refreshes only when the property is reassigned.
        /// </summary>
        public List<LinearElementData> AutoProximityDataList
        {
            get => _AutoProximityDataList;
            set
            {
                _AutoProximityDataList = value;
                RaisePropertyChanged(nameof(AutoProximityDataList));
            }
        }
        public List<GridIntersection> GridIntersectionDataList
        {
            get => _GridIntersectionDataList;
            set
            {
                _GridIntersectionDataList = value;
                RaisePropertyChanged(nameof(GridIntersectionDataList));
            }
        }
        public List<SheetElementData> SheetDataList
        {
            get => _SheetDataList;
            set
            {
                _SheetDataList = value;
                RaisePropertyChanged(nameof(SheetDataList));
            }
        }
        public string LblWarning
        {
            get => _lblWarning;
            set
            {
                _lblWarning = value;
                RaisePropertyChanged(nameof(LblWarning));
            }
        }
        public Visibility LblWarning_Visibility
        {
            get => _lblWarning_Visibility;
            set
            {
                _lblWarning_Visibility = value;
                RaisePropertyChanged(nameof(LblWarning_Visibility));
            }
        }
        public Visibility GridCat_Visibility
        {
            get => _GridCat_visibility;
            set
            {
                _GridCat_visibility = value;
                RaisePropertyChanged(nameof(GridCat_Visibility));
            }
        }
        public Visibility SheetCat_Visibility
        {
            get => _SheetCat_visibility;
            set
            {
                _SheetCat_visibility = value;
                RaisePropertyChanged(nameof(SheetCat_Visibility));
            }
        }
        public Visibility Allcat_Visibility
        {
            get => _AllCat_visibility;
            set
            {
                _AllCat_visibility = value;
                RaisePropertyChanged(nameof(Allcat_Visibility));
            }
        }
        public System.Windows.Media.Brush LblWarning_Foreground
        {
            get => _lblWarning_Foreground;
            set
            {
                _lblWarning_Foreground = value;
                RaisePropertyChanged(nameof(LblWarning_Foreground));
            }
        }
        #endregion

        #region ICommands
        public ICommand OKBtnCommand { get; set; }
        public ICommand ShowBtnCommand { get; set; }
        public ICommand CancelBtnCommand { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Public, so it can be called again to rebuild the list from the stored ids.
        /// </summary>
        public void BindData()
        {
            UpdateDataGrid(_elementIds);
        }
        private void BtnShowCommand(object obj)
        {

            try
            {
                // Grid intersections carry their own point, so Show only needs to zoom and never
                // selects an element.
                if (UI_Common.UICommonData.auto_ProximityParameterMapper.SrcEleType == ConstantData.Grids)
                {
                    GridIntersection gridIntersection = (GridIntersection)AutoProximityView.dataGrid2.SelectedItem;
                    if (gridIntersection != null)
                    {
                        XYZ centerPoint = gridIntersection.intersectingPoint.XYZPoint;
                        // This builds a square 10 units wide around the intersection, in Revit
                        // internal feet, with Z unchanged. For example, a centre at (100, 50, 0)
                        // gives corners (95, 55, 0) and (105, 45, 0).
                        XYZ minPoint = new XYZ(centerPoint.X - 5, centerPoint.Y + 5, centerPoint.Z);
                        XYZ maxPoint = new XYZ(centerPoint.X + 5, centerPoint.Y - 5, centerPoint.Z);
                        var uiView = CommonData.CommonDataObj.uiApp.ActiveUIDocument?.GetOpenUIViews()?.FirstOrDefault(v => v.ViewId == activeView.Id);
                        uiView.ZoomAndCenterRectangle(minPoint, maxPoint);
                    }
                    else
                    {
                        LblVisibility();
                    }
                }
                else
                {
                    // Any source type other than Grids reads its selection from dataGrid1.
                    LinearElementData linearElementData = (LinearElementData)AutoProximityView.dataGrid1.SelectedItem;
                    if (linearElementData != null)
                    {
                        string selectedElement = linearElementData.elementId;
                        // A non-numeric id throws here, and the catch below logs the exception.
                        int intItemID = Int32.Parse(selectedElement);
                        // In link mode the element belongs to the linked document, so its bounding
                        // box is in link coordinates and must be moved into host space before
                        // zooming.
                        if (UI_Common.UICommonData.auto_ProximityParameterMapper.RadioBtnLink)
                        {
                            Autodesk.Revit.DB.Element linkElement = UI_Common.UICommonData.linkDoc.GetElement(new Autodesk.Revit.DB.ElementId(intItemID));

                            // Get the bounding box of the linked element
                            BoundingBoxXYZ boundingBox = linkElement.get_BoundingBox(null);

                            // Get the plan view of the element's level
                            Autodesk.Revit.DB.Level hostlevel = new FilteredElementCollector(CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document).OfClass(typeof(Autodesk.Revit.DB.Level)).Cast<Autodesk.Revit.DB.Level>().FirstOrDefault(l => l.Name == UI_Common.UICommonData.linkDoc.GetElement(linkElement.LevelId).Name);
                            // The host level is matched by name to the linked element's level. Its
                            // associated plan view is made active first, because GetOpenUIViews
                            // only lists views that are open, and the zoom target is looked up
                            // among them.
                            Autodesk.Revit.DB.View view = CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document.GetElement(hostlevel.FindAssociatedPlanViewId()) as Autodesk.Revit.DB.View;
                            CommonData.CommonDataObj.uiApp.ActiveUIDocument.ActiveView = view;
                            var uiView = CommonData.CommonDataObj.uiApp.ActiveUIDocument?.GetOpenUIViews()?.FirstOrDefault(v => v.ViewId == view.Id);
                            // The transform comes from the first link instance whose document
                            // equals the shared linkDoc. First throws if there is none, and the
                            // catch logs it.
                            Autodesk.Revit.DB.Transform linkTransform = new FilteredElementCollector(CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>().First(l => UI_Common.UICommonData.linkDoc.Equals(l.GetLinkDocument())).GetTotalTransform();
                            // Both bounding-box corners are mapped through the link transform so
                            // the zoom rectangle is in host coordinates.
                            uiView.ZoomAndCenterRectangle(linkTransform.OfPoint(boundingBox.Min), linkTransform.OfPoint(boundingBox.Max));
                        }
                        else if (UI_Common.UICommonData.auto_ProximityParameterMapper.RadioBtnHost)
                        {
                            ICollection<ElementId> selectedElementIds = new List<ElementId>();
                            selectedElementIds.Add(new Autodesk.Revit.DB.ElementId(intItemID));
                            UIDocument uiDoc = CommonData.CommonDataObj.uiApp.ActiveUIDocument;
                            uiDoc.Selection.SetElementIds(selectedElementIds);
                            uiDoc.ShowElements(selectedElementIds);
                        }
                    }
                    else
                    {
                        LblVisibility();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged under the "ShowElement" label to the common error log
                // directory, and the user gets no other feedback.
                LogWriter_Error.LogWriter?.Invoke(ex, "ShowElement", CommonData.CommonDataObj.GetErrorLogDirectory());
            }
        }
        /// <summary>
        /// Each branch checks the data grid that matches the source type. The window closes before
        /// OKBtnAction is invoked, so the action runs with the dialog already gone.
        /// </summary>
        private void BtnOKCommand(object obj)
        {
            if (UI_Common.UICommonData.auto_ProximityParameterMapper.SrcEleType == ConstantData.Grids)
            {
                GridIntersection gridIntersection = (GridIntersection)AutoProximityView.dataGrid2.SelectedItem;
                if (gridIntersection == null)
                {
                    LblVisibility();
                }
                else
                {
                    _mainWindow.Close();
                    OKBtnAction?.Invoke();
                }
            }
            else if (UI_Common.UICommonData.auto_ProximityParameterMapper.SrcEleType == ConstantData.Sheets)
            {
                SheetElementData sheetElementData = (SheetElementData)AutoProximityView.dataGrid3.SelectedItem;
                if (sheetElementData == null)
                {
                    LblVisibility();
                }
                else
                {
                    _mainWindow.Close();
                    OKBtnAction?.Invoke();
                }
            }
            else
            {
                LinearElementData linearElementData = (LinearElementData)AutoProximityView.dataGrid1.SelectedItem;
                if (linearElementData == null)
                {
                    LblVisibility();
                }
                else
                {
                    _mainWindow.Close();
                    OKBtnAction?.Invoke();
                }
            }
        }
        /// <summary>
        /// Each call creates a new WinForms timer. After 5000 ms it hides the label and stops
        /// itself. If the button is clicked again within five seconds, the earliest timer hides the
        /// label, and the later warning disappears early.
        /// </summary>
        public void LblVisibility()
        {
            LblWarning_Visibility = System.Windows.Visibility.Visible;
            LblWarning = "Please Select an Element and Press OK Button.";
            LblWarning_Foreground = new SolidColorBrush(Colors.Red);
            System.Windows.Forms.Timer lblTimer = new System.Windows.Forms.Timer();
            lblTimer.Interval = 5000; // 5 seconds
            lblTimer.Tick += (sender, e) =>
            {
                LblWarning_Visibility = System.Windows.Visibility.Collapsed;
                lblTimer.Stop();
            };
            lblTimer.Start();
        }
        /// <summary>
        /// Closes without invoking OKBtnAction, so no mapping follows.
        /// </summary>
        private void BtnCancelCommand(object obj)
        {
            _mainWindow.Close();
        }
        /// <summary>
        /// elementIds is used only in the default branch. Grids reads
        /// UI_Common.UICommonData.Gridmapcoll, where each tuple holds a point and a list of at
        /// least two grid names. Sheets reads sheetscat as (number, name, element) tuples. Rows are
        /// numbered from 1 in collection order.
        /// </summary>
        private void UpdateDataGrid(List<string> elementIds)
        {
            try
            {

                if (UI_Common.UICommonData.auto_ProximityParameterMapper.SrcEleType == ConstantData.Grids)
                {
                    List<GridIntersection> gridIntersections = new List<GridIntersection>();
                    int count = 1;
                    // For example, a tuple holding grid names "A" and "3" becomes row "1" with the
                    // label "A - 3".
                    foreach (var tuple in UI_Common.UICommonData.Gridmapcoll)
                    {
                        gridIntersections.Add(new GridIntersection
                        {
                            number = count.ToString(),
                            IntersectingGrids = tuple.Item2[0] + " - " + tuple.Item2[1],
                            intersectingPoint = tuple.Item1
                        });
                        count++;
                    }
                    // Assigning null first raises an extra notification, so the grid drops its old
                    // rows before the new list is bound. The Sheets and default branches do the
                    // same.
                    GridIntersectionDataList = null;
                    GridIntersectionDataList = gridIntersections;
                }
                else if (UI_Common.UICommonData.auto_ProximityParameterMapper.SrcEleType == ConstantData.Sheets)
                {
                    List<SheetElementData> sheetElementDatas = new List<SheetElementData>();
                    int count = 1;
                    foreach (var tuple in UI_Common.UICommonData.sheetscat)
                    {
                        // The sheet element's id is stored as a string, which matches the string
                        // elementId used by the other row types.
                        string elementId = tuple.Item3.Id.ToString();
                        sheetElementDatas.Add(new SheetElementData
                        {
                            number = count.ToString(),
                            SheetName = tuple.Item2,
                            SheetNumber = tuple.Item1,
                            elementId = elementId
                        });
                        count++;
                    }
                    SheetDataList = null;
                    SheetDataList = sheetElementDatas;
                }
                else
                {
                    List<LinearElementData> linearElementResult = new List<LinearElementData>();
                    int count = 1;
                    foreach (string item in elementIds)
                    {
                        linearElementResult.Add(new LinearElementData
                        {
                            number = count.ToString(),
                            elementId = item,
                            name = getTypeName(item)
                        });
                        count++;
                    }
                    AutoProximityDataList = null;
                    AutoProximityDataList = linearElementResult;
                }
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, "ShowElement", CommonData.CommonDataObj.GetErrorLogDirectory());
            }
        }
        /// <summary>
        /// The id is always looked up in _linkDoc, whatever the radio-button mode. Rooms and spaces
        /// give "Room Name: X" or "Space Name: X". Any other element gives "family: element name",
        /// for example family "Door" with element "Single 900" gives "Door: Single 900". The result
        /// is empty when an exception occurs or when a room or space has no Name parameter.
        /// </summary>
        public string getTypeName(string elementId)
        {
            string result = string.Empty;
            string nameValue = string.Empty;
            try
            {
                int intItemID = Int32.Parse(elementId);
                Autodesk.Revit.DB.ElementId id = new ElementId(intItemID);
                Autodesk.Revit.DB.Element linkElement = _linkDoc.GetElement(id);
                string elementName = linkElement.Name;
                if (UI_Common.UICommonData.auto_ProximityParameterMapper.SrcEleType == ConstantData.Room)
                {
                    // GetParameters returns every parameter with this name, and only the first one
                    // is used.
                    Parameter nameParameter = linkElement.GetParameters("Name").FirstOrDefault();
                    if (nameParameter != null)
                    {
                        nameValue = nameParameter.AsString();
                        result = "Room Name: " + nameValue;
                    }
                }
                else if (UI_Common.UICommonData.auto_ProximityParameterMapper.SrcEleType == ConstantData.Space)
                {
                    Parameter nameParameter = linkElement.GetParameters("Name").FirstOrDefault();
                    if (nameParameter != null)
                    {
                        nameValue = nameParameter.AsString();
                        result = "Space Name: " + nameValue;
                    }
                }
                else
                {
                    // An element that is not a family instance becomes null here, the next line
                    // throws, and the method returns an empty string after logging.
                    FamilyInstance familyInstance = linkElement as FamilyInstance;
                    FamilySymbol symbol = familyInstance.Symbol;
                    Autodesk.Revit.DB.Family family = symbol.Family;
                    string familyName = family.Name;
                    result = familyName + ": " + elementName;
                }
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, "ShowElement", CommonData.CommonDataObj.GetErrorLogDirectory());
            }
            return result;
        }
        /// <summary>
        /// SizeToContent makes the window fit the grid that BindData has just filled.
        /// </summary>
        private void SetWindowProperties()
        {
            _mainWindow.SizeToContent = SizeToContent.WidthAndHeight;
            _mainWindow.Title = "Select an Element for Auto Proximity Mapping";
            PlaceWindowAtTopLeft(_mainWindow);
        }
        /// <summary>
        /// The window is placed at the top-left of the work area, which excludes the taskbar. Left
        /// and Top are applied only when WindowStartupLocation is Manual, so that line must come
        /// before them.
        /// </summary>
        public void PlaceWindowAtTopLeft(MainWindow mainWindow)
        {
            Rect workArea = SystemParameters.WorkArea;
            mainWindow.WindowStartupLocation = WindowStartupLocation.Manual; // Set startup location to Manual
            mainWindow.Left = workArea.Left;
            mainWindow.Top = workArea.Top;
        }
        #endregion
    }
}

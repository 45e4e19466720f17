/*
 * Reacts to elements added to the Revit model by recording, for each one whose category matches a
 * configured destination type, how its parameters should later be filled. Execute walks the added
 * ids, keeps the current element in the ele field, and hands it to AutoProximity or AutoSet
 * depending on which mapper in UICommonData is switched on. AutoProximity builds a search box
 * around the element, looks up candidate source elements, sheets or grid intersections, and then
 * either records a single match in the shared static newElements list or opens a non-modal picker
 * whose OK action calls OKComandHandler. Both Execute and OKComandHandler end by raising
 * EventHandlerWithAuto with this instance.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DOT_Tool;
using GalriDor;
using GalriDor.Common;
using static GalriDor.Common.UI_Common;
using GalriDor.ViewModel;
using EvtaRia;
using DOT_Tool_Utils;
using DOT_Tool.Handler;
using GalriDor.View;
using Autodesk.Revit.UI;

namespace DOT_Tool
{
    /// <summary>
    /// Implements Revit's IUpdater, so Revit calls Execute with the change data, and GetUpdaterId
    /// returns the id built in the constructor from the add-in id and a fixed GUID.
    /// </summary>
    public class ElementAdditionEvent : IUpdater
    {
        /// <summary>
        /// Created anew on each Execute call; OKComandHandler raises whichever instance the latest
        /// Execute created, so Execute must have run on this object before a picker's OK fires.
        /// </summary>
        EventHandlerWithAuto eventhandle;
        /// <summary>
        /// Only added element ids are read; modified or deleted ids in the change data are ignored.
        /// Any exception, including one from an added element with no category at the name
        /// comparison below, is caught and logged instead of reaching Revit.
        /// </summary>
        public void Execute(UpdaterData data)
        {

            try
            {
                eventhandle = new EventHandlerWithAuto();
                // Publishes the running instance in a static field so code holding no reference to
                // the updater can reach it.
                _elementAdditionEvent = this;

                new LogWriter_Error();
                doc = CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document;
                // Materialised into a list so the loop works over a fixed snapshot of the added
                // ids.
                List<ElementId> lstElements = data.GetAddedElementIds().ToList();
                foreach (ElementId addedId in lstElements)
                {
                    // Kept in the ele field rather than a local, because AutoSet and
                    // OKComandHandler both read the field; after the loop it holds the last added
                    // element.
                    ele = CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document.GetElement(addedId);

                    #region Element Creation || Auto Parameter Mapping

                    // Stored for the picker windows, which AutoProximity opens with view:
                    // activeView.
                    activeView = doc.ActiveView;
                    // Proximity mapping runs only when a mapper exists and its checkbox flag is
                    // set; otherwise the element goes straight to the auto-set check below.
                    if (UICommonData.auto_ProximityParameterMapper != null && UICommonData.auto_ProximityParameterMapper.autoProximityChecked == true)
                    {
                        #region Grid Intersection
                        // When the added element's own category name equals the source type, it is
                        // treated as a source grid and passed to GridIntersection with the current
                        // grid collection instead of being mapped; the as-cast yields null if it
                        // is not a Grid.
                        if (UICommonData.auto_ProximityParameterMapper.SrcEleType == ele.Category.Name)
                        {
                            Grid grid = ele as Grid;
                            UICommonData.GridIntersection(grid, UICommonData.gridColl.ToList());
                        }
                        #endregion

                        else
                        {
                            #region Auto Proximity
                            // A category qualifies only when its qualified name equals DestEleType
                            // and its integer value equals the element's category id; for an
                            // element without a category the ?. makes the right side null, so the
                            // comparison is false.
                            foreach (var builtinCat in ConstantData.GetAllBuiltInCategory())
                            {
                                if (UICommonData.auto_ProximityParameterMapper.DestEleType == ConstantData.GetQualifiedCategoryName(builtinCat))
                                {
                                    if ((int)builtinCat == (ele.Category?.Id.IntegerValue))
                                    {
                                        AutoProximity(ele);
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                    #endregion

                    #region Auto Set Mapper
                    // Runs independently of the proximity block. If proximity recorded an entry
                    // with AutoSelection.None for this element, AutoSet changes it to AutoSet; an
                    // AutoProximity entry is left alone. While a picker window is still open no
                    // entry exists yet, so AutoSet appends its own.
                    if (UICommonData.auto_SetParameterSetterMapping != null && UICommonData.auto_SetParameterSetterMapping.AutoSetMapping_Checked)
                    {
                        foreach (var builtinCat in ConstantData.GetAllBuiltInCategory())
                        {
                            if (UICommonData.auto_SetParameterSetterMapping.DestEleType == ConstantData.GetQualifiedCategoryName(builtinCat))
                            {
                                if ((int)builtinCat == (ele.Category?.Id.IntegerValue))
                                {
                                    AutoSet();
                                }
                            }
                        }
                    }
                    #endregion
                }

                // Raised once per Execute, after every added element has been handled; choices
                // made later in picker windows arrive through OKComandHandler, which raises again.
                eventhandle.Raise(_elementAdditionEvent, CommonData.CommonDataObj.uiApp);
            }
            catch (Exception ex)
            {
                // Errors are logged to the directory given by CommonData under the label Execute.
                LogWriter_Error.LogWriter?.Invoke(ex, "Execute", CommonData.CommonDataObj.GetErrorLogDirectory());
            }
        }

        /// <summary>
        /// Static and shared by every instance and call; entries pile up across additions and
        /// nothing in this class removes them. Each entry pairs a destination element with an
        /// optional source element or source parameter value and an AutoSelection mode.
        /// </summary>
        public static List<NewElement> newElements = new List<NewElement>();
        public static List<NewElement> NewElementsGrid = new List<NewElement>();
        /// <summary>
        /// Set at the start of each Execute to the instance being run.
        /// </summary>
        public static ElementAdditionEvent _elementAdditionEvent = null;

        /// <summary>
        /// Works on the ele field, not on a parameter. Example: an existing entry for the element
        /// with None becomes AutoSet, one with AutoProximity stays as it is, and with no entry at
        /// all a new one with no source and AutoSet is appended.
        /// </summary>
        private void AutoSet()
        {
            foreach (var pair in newElements)
            {
                if (pair.destionationElement.Id == ele.Id)
                {
                    switch (pair.autoSelection)
                    {
                        case AutoSelection.None:
                            pair.autoSelection = AutoSelection.AutoSet;
                            break;
                    }
                    

                }
            }
            // Checked after the loop, so an element already listed in any mode is never added a
            // second time by this method.
            if (!newElements.Any(x => x.destionationElement.Id == ele.Id))
            {
                newElements.Add(new NewElement { sourceElement = null, destionationElement = ele, autoSelection = AutoSelection.AutoSet, });
            }
        }
        /// <summary>
        /// Add-in id given to the constructor; only used to build m_updaterId.
        /// </summary>
        AddInId m_appId;
        UpdaterId m_updaterId = null;

        /// <summary>
        /// The updater id combines the add-in id with the fixed GUID constant, so every instance
        /// built by the same add-in reports the same UpdaterId.
        /// </summary>
        public ElementAdditionEvent(AddInId id)
        {
            m_appId = id;
            m_updaterId = new UpdaterId(m_appId, new Guid(Constants.c_ELEMENT_ADDITION_UPDATER_GUID));
        }

        /// <summary>
        /// Sheet number, sheet name and sheet element for each distinct sheet found for the current
        /// element; cleared at the start of every AutoProximity call, and the same list object is
        /// handed to UICommonData.sheetscat.
        /// </summary>
        private List<Tuple<string ,string ,Element>> elementSheets = new List<Tuple<string, string, Element>>();
        /// <summary>
        /// Replaced each time a picker window is opened; its OKBtnAction is wired to
        /// OKComandHandler.
        /// </summary>
        public GalriDor.ViewModel.AutoProximityViewModel AutoProximityMapping = null;
        /// <summary>
        /// Document searched for source elements: a link's document when the link option is on,
        /// otherwise the active document.
        /// </summary>
        public Document linkDoc = null;
        public Document doc = null;
        private Autodesk.Revit.DB.View activeView = null;
        public Element ele = null;
        /// <summary>
        /// Source element resolved by OKComandHandler from the picker's selected row.
        /// </summary>
        public Element srcElement = null;

        /// <summary>
        /// Finds source candidates near one destination element and records the outcome. It chooses
        /// the document to search, builds a box around the element's model bounding box widened by
        /// DistFromSrc in X and Y with a Z range from UICommonData.GetZValue for the element's
        /// level, and runs one of five lookups picked by the source type. The number of candidates
        /// then decides between recording one entry, opening a picker, or recording an entry
        /// without a source.
        /// </summary>
        public void AutoProximity(Element ele)
        {
            try
            {

                IList<Parameter> parameters = ele.GetParameters("Level");
                // The first Level parameter that has a value wins; when none has one, ele.LevelId
                // is used below instead.
                Parameter levelParameter = parameters.Where(p => p.HasValue).Select(p => p).FirstOrDefault();

                if (UICommonData.auto_ProximityParameterMapper.RadioBtnLink)
                {
                    FamilyInstance hostwall = ele as FamilyInstance;
                    // A family instance whose host lives in a linked model takes that link's
                    // document; otherwise the first RevitLinkInstance in the host document is
                    // used, and with no links at all linkDoc keeps its previous value.
                    if (hostwall?.Host is RevitLinkInstance link)
                    {
                        linkDoc = link.GetLinkDocument();
                        UICommonData.linkDoc = linkDoc;
                    }
                    else
                    {
                        var all_links = new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance));
                        foreach (RevitLinkInstance link_inst in all_links)
                        {
                            var rvt_link = link_inst;
                            linkDoc = rvt_link.GetLinkDocument();
                            UICommonData.linkDoc = linkDoc;
                            break;
                        }
                    }
                }
                else
                {
                    // With the link option off, sources are searched in the active document
                    // itself.
                    linkDoc = CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document;
                }

                Level level = (doc.GetElement(levelParameter?.AsElementId() ?? ele.LevelId) as Level);

                // Passing null asks for the model bounding box rather than one cropped to a view.
                BoundingBoxXYZ boundingBox = ele.get_BoundingBox(null);

                IList<Element> sourceElements = new List<Element>();
                List<Element> sheetElements = new List<Element>();
                elementSheets.Clear();

                // Both corners are reset to the origin before the new search box is computed.
                min = max = new XYZ();
                double bottomElevation = 0;
                double TopElevation = 0;

                double Distance = UICommonData.DistFromSrc;

                // GetZValue returns the bottom and top elevations of the search box through out
                // parameters, from the box's Z extent, the level name and the distance.
                UICommonData.GetZValue(boundingBox.Min.Z, boundingBox.Max.Z, level.Name, Distance, out bottomElevation, out TopElevation);

                // Example: a plan extent from (10, 4) to (12, 6) with Distance 2 gives a search
                // box from (8, 2) to (14, 8); only X and Y are widened here, Z comes from
                // GetZValue.
                min = new XYZ(boundingBox.Min.X - Distance, boundingBox.Min.Y - Distance, bottomElevation);
                max = new XYZ(boundingBox.Max.X + Distance, boundingBox.Max.Y + Distance, TopElevation);

                List<Element> projectInfoElements = new List<Element>();
                List<XYZ> collidingPoints = new List<XYZ>();
                List<Tuple<IntersectionResult, List<string>>> mappedgrids = new List<Tuple<IntersectionResult, List<string>>>();

                #region Category
                // Every non-type element of the matching category in the searched document becomes
                // a candidate, with no use of the search box.
                if (UICommonData.auto_ProximityParameterMapper.SrcEleType == ConstantData.ProjectInformation)
                {
                    BuiltInCategory builtInCategory = ConstantData.GetAllBuiltInCategory()
                        .Where(x => ConstantData.GetQualifiedCategoryName(x) == UICommonData.auto_ProximityParameterMapper.SrcEleType)
                        .Select(x => x).FirstOrDefault();

                    projectInfoElements = new FilteredElementCollector(linkDoc)
                    .WhereElementIsNotElementType()
                    .OfCategory(builtInCategory).ToList();

                    sourceElements = projectInfoElements.ToList();
                }
                #endregion

                #region View
                else if (UICommonData.auto_ProximityParameterMapper.SrcEleType == ConstantData.Views)
                {
                    // The plan view associated with the element's level is looked up in the host
                    // document, not in linkDoc, and becomes the single candidate.
                    var associatedLevelId_1 = ele.GetParameters("Level");
                    var levelParameter_1 = associatedLevelId_1.Where(p => p.HasValue).Select(p => p).FirstOrDefault();

                    Level level_1 = (doc.GetElement(levelParameter_1?.AsElementId() ?? ele.LevelId) as Level);

                    ElementId id = level_1.FindAssociatedPlanViewId();
                    View levelView = (doc.GetElement(id) as View);
                    sourceElements.Add(levelView);
                }
                #endregion

                #region Sheets
                else if (UICommonData.auto_ProximityParameterMapper.SrcEleType == ConstantData.Sheets)
                {
                    string sheetNumber = null;
                    string sheetName;
                    // Candidate sheets come from linkDoc, while the views showing the element are
                    // searched in the host document; a view is matched to a sheet by equal Sheet
                    // Number strings.
                    sheetElements = new FilteredElementCollector(linkDoc)
                            .WhereElementIsNotElementType()
                            .OfCategory(BuiltInCategory.OST_Sheets).ToList();

                    IEnumerable<View> allViewsWhereAllElementsVisible = FindAllViewsWhereAllElementsVisible(ele);

                    foreach (View view in allViewsWhereAllElementsVisible)
                    {
                        Parameter sheetNumberParam = view.GetParameters("Sheet Number").FirstOrDefault();
                        Parameter sheetNameParam = view.GetParameters("Sheet Name").FirstOrDefault();

                        // Both parameters and both of their string values must be present before a
                        // sheet is looked up.
                        if ((sheetNameParam != null) && (sheetNumberParam != null))
                        {
                            sheetNumber = sheetNumberParam.AsString();
                            sheetName = sheetNameParam.AsString();

                            if ((sheetName != null) && (sheetNumber != null))
                            {
                                Element sheet = sheetElements.FirstOrDefault(s => s.GetParameters("Sheet Number").FirstOrDefault()?.AsString() == sheetNumber);
                                // Keyed on sheet number, so a sheet reached through several views
                                // is listed only once.
                                if (sheet != null && elementSheets.Any(t => t.Item1 == sheetNumber) == false)
                                {
                                    elementSheets.Add(Tuple.Create(sheetNumber, sheetName, sheet));
                                }
                            }
                        }
                    }

                    // Publishes the found sheets for other UI code.
                    UICommonData.sheetscat = elementSheets;
                }
                #endregion

                #region Grids
                else if (UICommonData.auto_ProximityParameterMapper.SrcEleType == ConstantData.Grids)
                {
                    // Each cached intersection becomes a vertical box from its point to the Z
                    // stored in Item3 at the same X and Y, tested against the search box with zero
                    // tolerance.
                    using (Outline outline = new Outline(min, max))
                    {
                        if (UICommonData.intersectgrids != null)
                        {
                            bool collides = false;
                            foreach (var list_mapped in UICommonData.intersectgrids)
                            {
                                XYZ point_1 = list_mapped.Item1.XYZPoint;
                                XYZ point_2 = list_mapped.Item1.XYZPoint;


                                XYZ point1 = new XYZ(point_1.X, point_1.Y, point_1.Z);

                                XYZ point2 = new XYZ(point_2.X, point_2.Y, list_mapped.Item3);
                                Outline myOutLn = new Outline(point1, point2);
                                collides = outline.Intersects(myOutLn, 0.0);

                                if (collides == true)
                                {
                                    // Overwritten on each hit, so it ends as the last colliding
                                    // pair of grid names joined by Constants.Colon; it is only
                                    // recorded when exactly one point collides.
                                    SourceParameterValue = list_mapped.Item2[0] + Constants.Colon + list_mapped.Item2[1];
                                    collidingPoints.Add(list_mapped.Item1.XYZPoint);
                                    mappedgrids.Add(Tuple.Create(list_mapped.Item1, list_mapped.Item2.ToList()));
                                    // gridmap is appended to on every call and not cleared here,
                                    // unlike mappedgrids, which is local to this call and
                                    // published as Gridmapcoll.
                                    UICommonData.gridmap.Add(Tuple.Create(list_mapped.Item1, list_mapped.Item2.ToList()));
                                }
                            }
                            UICommonData.Gridmapcoll = mappedgrids;
                        }
                    }
                }
                #endregion

                #region FamilyInstance
                else
                {
                    // The intersects filter is built only for source types listed as family or
                    // system instance categories; candidates are then limited to the chosen
                    // category in linkDoc and to bounding boxes meeting the search box.
                    BoundingBoxIntersectsFilter intersectsFilter = null;
                    using (Outline outline = new Outline(min, max))
                    {
                        if (ConstantData.GetFamilyInstanceCategory().Contains(UICommonData.auto_ProximityParameterMapper.SrcEleType) || ConstantData.GetSystemInstanceList().Contains(UICommonData.auto_ProximityParameterMapper.SrcEleType))
                        {
                            intersectsFilter = new BoundingBoxIntersectsFilter(outline);
                        }
                        BuiltInCategory builtInCategory = ConstantData.GetAllBuiltInCategory()
                            .Where(x => ConstantData.GetQualifiedCategoryName(x) == UICommonData.auto_ProximityParameterMapper.SrcEleType)
                            .Select(x => x).FirstOrDefault();

                        sourceElements = new FilteredElementCollector(linkDoc)
                        .WhereElementIsNotElementType()
                        .OfCategory(builtInCategory).WherePasses(intersectsFilter).ToElements();
                    }
                }
                #endregion

                #region Grid/Category/System Instance - Number of elements count operation
                // Checked in order: grid hits first, then sheets, then plain candidates, and only
                // one branch records anything. Example: a grid source type with no hits leaves
                // collidingPoints and elementSheets empty, so the last branch sees no candidates
                // and records an entry with AutoSelection.None.
                if (collidingPoints.Count != 0)
                {
                    if (collidingPoints.Count == 1)
                    {
                        // One hit: no source element is stored, only the grid pair text in
                        // sourceParamValue.
                        newElements.Add(new NewElement { sourceElement = null, destionationElement = ele, sourceParamValue = SourceParameterValue, autoSelection = AutoSelection.AutoProximity, });

                    }
                    else if (collidingPoints.Count > 1)
                    {
                        List<string> mappedvalues = new List<string>();

                        // Picker items come from the whole accumulated gridmap, not only from the
                        // hits of this call.
                        if (UICommonData.gridmap != null)
                        {
                            foreach (var getmappedvalue in UICommonData.gridmap)
                            {
                                mappedvalues.Add(getmappedvalue.Item2[0] + Constants.Colon + getmappedvalue.Item2[1]);
                            }

                            // The window is shown non-modal with Revit's window as owner, so this
                            // method returns before the user chooses; the choice is recorded later
                            // by OKComandHandler.
                            MainWindow mainWindow = new MainWindow(DOT_PushButton.None);
                            MainWindowViewModel viewModel = new MainWindowViewModel();

                            AutoProximityMapping = new GalriDor.ViewModel.AutoProximityViewModel(viewModel, mainWindow, elementIds: mappedvalues, dataGridVisibilityGrid: Visibility.Collapsed, sheetdataGridVisibilityGrid: Visibility.Collapsed, gridVisibilityDataGrid: Visibility.Visible, view: activeView,doc:doc,linkDoc:linkDoc);

                            viewModel.Title = "Auto Set Election";
                            AutoProximityMapping.OKBtnAction += OKComandHandler;
                            viewModel.CurrentViewModel = AutoProximityMapping;

                            mainWindow.DataContext = viewModel;

                            CommonData.CommonDataObj.GetRevitHandle();
                            viewModel.SetOwner(mainWindow, CommonData.CommonDataObj.windowHandle);
                            mainWindow.Show();
                        }
                    }
                    else if (collidingPoints.Count == 0)
                    {
                        newElements.Add(new NewElement { sourceElement = null, destionationElement = ele, autoSelection = AutoSelection.AutoProximity, });

                    }
                }
                #endregion

                #region Count operation for Categories which has Sheet number and Sheet name
                else if (elementSheets.Count != 0) //sheets element 
                {
                    if (elementSheets.Count == 1)
                    {
                        // One sheet: the sheet element itself becomes the source.
                        newElements.Add(new NewElement { sourceElement = elementSheets[0].Item3, destionationElement = ele, autoSelection = AutoSelection.AutoProximity, });
                    }
                    else if (elementSheets.Count > 1)
                    {
                        List<string> mappedvalues = new List<string>();

                        foreach (var getmappedvalue in elementSheets)
                        {
                            // The sheet picker lists sheet numbers only.
                            mappedvalues.Add(getmappedvalue.Item1);
                        }
                        
                        MainWindow mainWindow = new MainWindow(DOT_PushButton.None);
                        MainWindowViewModel viewModel = new MainWindowViewModel();

                        // Same non-modal picker as for grids, with only the sheet grid visible.
                        AutoProximityMapping = new GalriDor.ViewModel.AutoProximityViewModel(viewModel, mainWindow, elementIds: mappedvalues, dataGridVisibilityGrid: Visibility.Collapsed, sheetdataGridVisibilityGrid: Visibility.Visible, gridVisibilityDataGrid: Visibility.Collapsed, view: activeView,doc:doc,linkDoc:linkDoc);

                        viewModel.Title = "Auto Set Election";
                        AutoProximityMapping.OKBtnAction += OKComandHandler;
                        viewModel.CurrentViewModel = AutoProximityMapping;

                        mainWindow.DataContext = viewModel;

                        CommonData.CommonDataObj.GetRevitHandle();
                        viewModel.SetOwner(mainWindow, CommonData.CommonDataObj.windowHandle);
                        mainWindow.Show();

                        
                    }
                    else if (elementSheets.Count == 0)
                    {
                        newElements.Add(new NewElement { sourceElement = null, destionationElement = ele, autoSelection = AutoSelection.AutoProximity, });

                    }
                }
                #endregion

                #region Count operation for Categories other than Grid/System instance/Category/Not mapped with View or Sheet
                else
                {
                    if (sourceElements.Count == 1)
                    {
                        newElements.Add(new NewElement { sourceElement = sourceElements[0], destionationElement = ele, autoSelection = AutoSelection.AutoProximity, });
                    }
                    else if (sourceElements.Count > 1)
                    {
                        // Candidates are listed by their element id strings, which OKComandHandler
                        // later parses back with int.Parse.
                        var elementIds = sourceElements.Select(x => x.Id.ToString()).ToList();

                        MainWindow mainWindow = new MainWindow(DOT_PushButton.None);
                        MainWindowViewModel viewModel = new MainWindowViewModel();

                        // Same non-modal picker, with only the element grid visible.
                        AutoProximityMapping = new GalriDor.ViewModel.AutoProximityViewModel(viewModel, mainWindow, elementIds: elementIds, dataGridVisibilityGrid: Visibility.Visible, sheetdataGridVisibilityGrid: Visibility.Collapsed, gridVisibilityDataGrid: Visibility.Collapsed, view: activeView,doc:doc,linkDoc:linkDoc);

                        viewModel.Title = "Auto Set Election";
                        AutoProximityMapping.OKBtnAction += OKComandHandler;
                        viewModel.CurrentViewModel = AutoProximityMapping;

                        mainWindow.DataContext = viewModel;

                        CommonData.CommonDataObj.GetRevitHandle();
                        viewModel.SetOwner(mainWindow, CommonData.CommonDataObj.windowHandle);
                        mainWindow.Show();
                    }
                    else if (sourceElements.Count == 0)
                    {
                        // No candidate: recorded with AutoSelection.None so that AutoSet can later
                        // turn it into AutoSet.
                        newElements.Add(new NewElement { sourceElement = null, destionationElement = ele, autoSelection = AutoSelection.None, });
                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                // Logged with the same Execute label as the outer handler in Execute.
                LogWriter_Error.LogWriter?.Invoke(ex, "Execute", CommonData.CommonDataObj.GetErrorLogDirectory());
            }
        }

        
        /// <summary>
        /// Called when a picker's OK action fires. It reads the selected row from the data grid
        /// matching the source type and records it against whatever element the ele field holds at
        /// that moment, which after Execute's loop is the last added element. The source document
        /// comes from the link or host option; if neither is set nothing is recorded, but the event
        /// is still raised.
        /// </summary>
        public void OKComandHandler()
        {
            if (UICommonData.auto_ProximityParameterMapper.SrcEleType == ConstantData.Grids)
            {
                // A grid choice stores no element, only the IntersectingGrids text as the source
                // parameter value; sourceDoc is merely checked for null here.
                if (AutoProximityView.dataGrid2.SelectedItem != null)
                {
                    Document sourceDoc = null;
                    if (UICommonData.auto_ProximityParameterMapper.RadioBtnLink)
                    {
                        sourceDoc = UICommonData.linkDoc;
                    }
                    else if (UICommonData.auto_ProximityParameterMapper.RadioBtnHost)
                    {
                        sourceDoc = CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document;
                    }

                    GridIntersection gridIntersection = AutoProximityView.dataGrid2.SelectedItem as GridIntersection;
                    if (sourceDoc != null)
                    {
                        string nameparameter = gridIntersection.IntersectingGrids;
                        newElements.Add(new NewElement { sourceElement = null, destionationElement = ele, sourceParamValue = nameparameter, autoSelection = AutoSelection.AutoProximity, });

                    }
                }
            }
            else if (UICommonData.auto_ProximityParameterMapper.SrcEleType == ConstantData.Sheets)
            {
                if (AutoProximityView.dataGrid3?.SelectedItem != null)
                {
                    Document sourceDoc = null;
                    if (UICommonData.auto_ProximityParameterMapper.RadioBtnLink)
                    {
                        sourceDoc = UICommonData.linkDoc;
                    }
                    else if (UICommonData.auto_ProximityParameterMapper.RadioBtnHost)
                    {
                        sourceDoc = CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document;
                    }

                    SheetElementData sheetElement = AutoProximityView.dataGrid3.SelectedItem as SheetElementData;
                    // The row's id string is parsed back into an ElementId and resolved in the
                    // chosen document; a non-numeric id makes int.Parse throw, and nothing in this
                    // method catches it.
                    ElementId elementId = new ElementId(int.Parse(sheetElement.elementId));
                    if (sourceDoc != null)
                    {
                        srcElement = sourceDoc.GetElement(elementId);
                        newElements.Add(new NewElement { sourceElement = srcElement, destionationElement = ele, autoSelection = AutoSelection.AutoProximity, });
                    }
                }
            }
            else
            {
                if (AutoProximityView.dataGrid1.SelectedItem != null)
                {
                    Document sourceDoc = null;
                    if (UICommonData.auto_ProximityParameterMapper.RadioBtnLink)
                    {
                        sourceDoc = UICommonData.linkDoc;
                    }
                    else if (UICommonData.auto_ProximityParameterMapper.RadioBtnHost)
                    {
                        sourceDoc = CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document;
                    }

                    LinearElementData linearElement = AutoProximityView.dataGrid1.SelectedItem as LinearElementData;
                    // Same parsing and lookup as for sheets, using the element grid's selected
                    // row.
                    ElementId elementId = new ElementId(int.Parse(linearElement.elementId));
                    if (sourceDoc != null)
                    {
                        srcElement = sourceDoc.GetElement(elementId);
                        newElements.Add(new NewElement { sourceElement = srcElement, destionationElement = ele, autoSelection = AutoSelection.AutoProximity, });
                    }
                }
            }
            // Raised whether or not a row was selected or an entry added.
            eventhandle.Raise(this, CommonData.CommonDataObj.uiApp);
        }

        /// <summary>
        /// Returns the plan views whose visible non-type elements include the given element's id.
        /// The result is lazy: each time the sequence is enumerated, one view-scoped collector runs
        /// per non-template plan view, so the cost grows with the number of plan views.
        /// </summary>
        public IEnumerable<View> FindAllViewsWhereAllElementsVisible(Element elements)
        {
            if (elements == null) throw new ArgumentNullException("elements");

            IEnumerable<View> allViews = FindAllViewsThatCanDisplayElements();

            ElementId elementId = elements.Id;

            return allViews
                .Select(v => new { v, idList = new FilteredElementCollector(doc, v.Id).WhereElementIsNotElementType().ToElementIds() })
                .Where(x => x.idList.Contains(elementId))
                .Select(x => x.v);
        }
        /// <summary>
        /// Keeps only ViewPlan instances from the host document and drops view templates.
        /// </summary>
        public IEnumerable<View> FindAllViewsThatCanDisplayElements()
        {
            ElementMulticlassFilter viewPlanFilter = new ElementMulticlassFilter(new List<Type>() { typeof(ViewPlan) });
            return new FilteredElementCollector(doc)
               .WherePasses(viewPlanFilter).Cast<View>()
               .Where(x => x.IsTemplate == false);
        }

        /// <summary>
        /// Corners of the last search box built by AutoProximity, reset to the origin at the start
        /// of each call.
        /// </summary>
        public XYZ min;
        public XYZ max;

        public UpdaterId GetUpdaterId()
        {
            return m_updaterId;
        }

        /// <summary>
        /// Tells Revit which priority group this updater runs in relative to other updaters.
        /// </summary>
        public ChangePriority GetChangePriority()
        {
            return ChangePriority.MEPAccessoriesFittingsSegmentsWires;
        }

        public string GetUpdaterName()
        {
            return "";
        }

        public string GetAdditionalInformation()
        {
            return "";
        }
        /// <summary>
        /// Set only by the grid lookup and not reset between calls, so a value from an earlier
        /// element remains until the next grid hit overwrites it.
        /// </summary>
        public string SourceParameterValue;

    }
}

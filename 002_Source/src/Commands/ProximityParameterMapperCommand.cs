/*
 * Runs as a Revit command that collects, for each built-in category, the names of editable
 * parameters found on host and linked-model elements, plus host parameter values and element
 * counts, and a list of level elevation bands. It hands these to ProximityParameterMapperViewModel
 * through static fields and shows the main window as a modal dialog. When the dialog returns true,
 * it calls UICommonData.LinkModelmethod with either the host document or a link document the user
 * picks. If more than one link entry was recorded, it opens a modeless link-chooser window
 * instead. The UnloadedLinkEntries list, filled during collection, decides which of these two link
 * paths runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using EvtaRia;
using DOT_Tool;
using DOT_Tool_Utils;
using Forms = System.Windows.Forms;
using static DOT_Tool_Utils.ConstantData;
using DOT_Tool_Utils.CommonData;
using static DOT_Tool.Handler.ExecutionHandler;
using GalriDor;
using GalriDor.Common;
using GalriDor.ViewModel;
using static GalriDor.Common.UI_Common;
 
namespace DotTool.Commands
{
    /// <summary>
    /// In Manual mode Revit opens no transaction around Execute, so any model change must happen
    /// inside a transaction opened by the code this command calls.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ProximityParameterMapperCommand : IExternalCommand
    {
        /// <summary>
        /// Holds the name and id of each link instance whose document is loaded but had no elements
        /// of some category that was searched before a matching link was found. Entries are unique
        /// by id. After the dialog, a count of 1 leads to a pick, more than 1 opens
        /// ShowLinkModelWindow, and 0 leads to nothing.
        /// </summary>
        public List<Tuple<string, ElementId>> UnloadedLinkEntries = new List<Tuple<string, ElementId>>();

        public Result Execute(ExternalCommandData commandData,
                                    ref string message,
                                    ElementSet elements)
        {           //Load License

            // The command continues only when the license check, cast to int, returns 3 or 0; any
            // other value cancels it. The check is called twice.
            if ((int)AccessibleData.CheckLicense() != 3 && (int)AccessibleData.CheckLicense() != 0)
            {
                UICommonData.ShowErrorMessage("Please activate your license for tool activation.", "Licensing");
                return Result.Cancelled;
            }

            // The new instance is discarded, so only the constructor's side effects matter here.
            new LogWriter_Error();
            bool _linkModelAvailable = true;

            CommonDataObj.uiApp = commandData.Application;
            //Assign the active Revit document
            Document _document = commandData.Application.ActiveUIDocument.Document;

            Selection selection = commandData.Application.ActiveUIDocument.Selection;
            Reference _srcElementRef = null;
            Document _sourceHostModel = null;

            #region Linked Model Instance
            List<RevitLinkInstance> linkedInstances = new FilteredElementCollector(_document)
                                                        .WhereElementIsNotElementType()
                                                        .OfCategory(BuiltInCategory.OST_RvtLinks)
                                                        .OfType<RevitLinkInstance>()
                                                        .ToList();

            // Flags links as unavailable when there are no link instances or when none of them has
            // a loaded document.
            if (linkedInstances == null || linkedInstances.Any() == false || linkedInstances.All(c => c.GetLinkDocument() == null))
            {
                _linkModelAvailable = false;
            }
            #endregion

            #region Collect all available parameters from the Host and Link Model Element
            Dictionary<string, List<string>> dicSrcHostElementColl = new Dictionary<string, List<string>>();
            Dictionary<string, List<string>> dicSrcLinkedElementColl = new Dictionary<string, List<string>>();

            // Example: with links A (no walls), B (walls) and C, the wall pass adds A to
            // UnloadedLinkEntries, takes B's names and never looks at C, because of the break
            // below.
            foreach (BuiltInCategory category in GetAllBuiltInCategory())
            {
                List<string> hostParamNames = new List<string>();
                List<string> linkedParamNames = new List<string>();

                IList<Element> hostElementCollector = new FilteredElementCollector(_document)
                                                .WhereElementIsNotElementType()
                                                .OfCategory(category).ToElements();
                IList<Element> linkElementCollector = new List<Element>();
                // Categories with no host elements keep the empty list, so every category still
                // gets a dictionary entry.
                if (hostElementCollector.Any())
                {
                    hostParamNames = GetNotReadOnlyParamNames(hostElementCollector);
                }

                foreach (RevitLinkInstance linkedModel in linkedInstances)
                {
                    Document linkDocument = linkedModel.GetLinkDocument();
                    if (linkDocument != null)
                    {
                        linkElementCollector = new FilteredElementCollector(linkDocument)
                                                   .WhereElementIsNotElementType()
                                                   .OfCategory(category).ToElements();

                        if (linkElementCollector.Any())
                        {
                            linkedParamNames = GetNotReadOnlyParamNames(linkElementCollector);
                            break;
                        }
                        else
                        {
                            // The same link can lack elements in many categories, so the id check
                            // stops duplicate entries.
                            if (!UnloadedLinkEntries.Any(c => c.Item2 == linkedModel.Id))
                                UnloadedLinkEntries.Add(Tuple.Create(linkedModel.Name, linkedModel.Id));
                        }
                    }
                }

                // Dictionary.Add throws if two categories map to the same qualified name.
                dicSrcHostElementColl.Add(GetQualifiedCategoryName(category), hostParamNames);
                if (linkedParamNames != null) dicSrcLinkedElementColl.Add(GetQualifiedCategoryName(category), linkedParamNames);

            }
            #endregion

            #region Get Element Parameter Name and Value
            // Second pass over the same categories. Each tuple holds the category name, the host
            // element count (0 when the category is empty) and the parameter names, while
            // paramValues is filled by GetNotReadOnlyParamsAndValues.
            List<Tuple<string, int, List<string>>> dicElementColl = new List<Tuple<string, int, List<string>>>();
            Dictionary<string, Dictionary<string, List<string>>> dicElementParameterValue = new Dictionary<string, Dictionary<string, List<string>>>();

            foreach (BuiltInCategory category in GetAllBuiltInCategory())
            {
                Dictionary<string, List<string>> paramValues = new Dictionary<string, List<string>>();
                List<string> paramNames = new List<string>();

                IList<Element> hostElementCollector = new FilteredElementCollector(_document)
                                                .WhereElementIsNotElementType()
                                                .OfCategory(category).ToElements();
                if (hostElementCollector.Any())
                {
                    paramNames = GetNotReadOnlyParamsAndValues(hostElementCollector, paramValues);
                }
                dicElementParameterValue.Add(GetQualifiedCategoryName(category), paramValues);

                dicElementColl.Add(Tuple.Create(GetQualifiedCategoryName(category), hostElementCollector.Count, paramNames));

            }
            #endregion

            #region Get all Levels
            // Each tuple is a level's name, its elevation and the next higher level's elevation,
            // taken from levels sorted by elevation.
            List<Tuple<string, double,double>> listLevels = new List<Tuple<string, double, double>>();
            double newMax = 0;
            IList<Level> allLevels = new FilteredElementCollector(_document)
                                     .OfClass(typeof(Level))
                                     .Cast<Level>()
                                     .OrderBy(c => c.Elevation)
                                     .ToList();
            int nextLevelIndex = 0;

            foreach (Level level in allLevels)
            {
                nextLevelIndex++;

                // The topmost level has no next level, so it is left out. Example: L1 at 0, L2 at
                // 10, L3 at 20 gives (L1,0,10) and (L2,10,20). A single level gives an empty list.
                if (nextLevelIndex < allLevels.Count)
                {
                    var nextLevel = allLevels[nextLevelIndex];
                    newMax = nextLevel.Elevation;
                    listLevels.Add(Tuple.Create(level.Name,level.Elevation, newMax));
                }
                
            }
            UICommonData.LevelInfo = listLevels;
            #endregion

            // The list gets one entry per category, so this branch runs whenever
            // GetAllBuiltInCategory yields any category. The statics are set before the window is
            // built, so whatever reads them during the dialog sees this run's data.
            if (dicElementColl.Any())
            {
                ProximityParameterMapperViewModel._dicSrcHostElementColl = dicSrcHostElementColl;

                ProximityParameterMapperViewModel._dicSrcLinkedElementColl = dicSrcLinkedElementColl;

                ProximityParameterMapperViewModel._dicElementColl = dicElementColl;

                ProximityParameterMapperViewModel._dicElementParameterValue = dicElementParameterValue;

                ProximityParameterMapperViewModel._linkModelAvailable = _linkModelAvailable;

            }
            else
            {
                MessageBox.Show("No Revit link is loaded! Continue with Host Model!", "Message");
            }
            #region Main UI Window

            MainWindow mainWindow = new MainWindow(DOT_PushButton.ProximityParameterMapper);
            MainWindowViewModel viewModel = new MainWindowViewModel();

            CommonDataObj.GetRevitHandle();
            viewModel.SetOwner(mainWindow, CommonDataObj.windowHandle);
            // ShowDialog blocks until the window closes; closing without a true result skips all
            // processing, and the command still returns Succeeded.
            var dialogResult = mainWindow.ShowDialog();

            if (dialogResult == true)
            {
                List<ExportStructure> parameterList = new List<ExportStructure>();

                // The as-cast gives null if the window's current view model is a different type.
                ProximityParameterMapperViewModel proximityViewModel = mainWindow._mainvm.CurrentViewModel as ProximityParameterMapperViewModel;

                // The host path needs both the host radio option and a source element type other
                // than the "- None -" placeholder; every other combination takes the link path.
                if (proximityViewModel.RadioHostModel == true && proximityViewModel.SelectedSourceElementType != "- None -")
                {
                    _sourceHostModel = _document;
                    UICommonData.LinkModelmethod(_sourceHostModel, proximityViewModel, dicElementColl);
                }
                else
                {
                    try
                    {
                        if (UnloadedLinkEntries.Count == 1)
                        {
                            // PickObject throws when the user presses Escape; the empty outer
                            // catch absorbs that, and the command ends with Succeeded.
                            _srcElementRef = selection.PickObject(ObjectType.Element, "Please select your source Linked Model Instance");
                            if (_srcElementRef != null)
                            {
                                var selectedInstance = _document.GetElement(_srcElementRef.ElementId);
                                // Picking any element that is not a link instance ends the command
                                // right away, without calling LinkModelmethod.
                                if (!(selectedInstance is RevitLinkInstance))
                                {
                                    MessageBox.Show("Not a Linked Model! Closing the tool!", "Message");
                                    return Result.Succeeded;
                                }
                            }

                            ElementId linkInstanceId = _srcElementRef.ElementId;
                            Element linkInstanceElement = _document.GetElement(linkInstanceId);
                            RevitLinkInstance selectedLinkInstance = linkInstanceElement as RevitLinkInstance;

                            try
                            {
                                if (selectedLinkInstance != null)
                                {
                                    // The picked link's own document becomes the source passed to
                                    // LinkModelmethod instead of the host document.
                                    _sourceHostModel = selectedLinkInstance.GetLinkDocument(); // Get the link document reference
                                }

                                UICommonData.LinkModelmethod(_sourceHostModel, proximityViewModel, dicElementColl);
                            }
                            catch (Exception ex)
                            {
                                LogWriter_Error.LogWriter?.Invoke(ex, CommonData.CommonDataObj.AppData, CommonDataObj.GetErrorLogDirectory());
                            }
                        }
                        else if (UnloadedLinkEntries.Count > 1)
                        {
                            try
                            {
                                // The chooser opens modelessly, so Execute returns Succeeded while
                                // that window is still open.
                                ShowLinkModelWindow(proximityViewModel, dicElementColl);
                            }
                            catch (Exception ex)
                            {
                                LogWriter_Error.LogWriter?.Invoke(ex, CommonData.CommonDataObj.AppData, CommonDataObj.GetErrorLogDirectory());
                            }

                        }
                    }
                    catch (Exception)
                    {

                    }

                }

            }
            // Every path that reaches here reports Succeeded, whether the dialog was confirmed or
            // not.
            return Result.Succeeded;
            #endregion

        }


        /// <summary>
        /// Builds a second MainWindow with no push button, hosts a ProximityLinkModelViewModel
        /// built from the recorded link entries, the user's choices and the host category data, and
        /// sets the DataContext directly. Its owner is set to the Revit window handle before Show,
        /// which returns at once instead of waiting like ShowDialog.
        /// </summary>
        public void ShowLinkModelWindow(ProximityParameterMapperViewModel proximityViewModel, List<Tuple<string, int, List<string>>> elementColl)
        {
            try
            {

                MainWindow mainWindow = new MainWindow(DOT_PushButton.None);
                MainWindowViewModel viewModel = new MainWindowViewModel();

                ProximityLinkModelViewModel linkUI = new ProximityLinkModelViewModel(viewModel, mainWindow, CommonDataObj.uiApp, UnloadedLinkEntries, proximityViewModel, elementColl);

                viewModel.Title = "Visibility Parameter List";
                viewModel.CurrentViewModel = linkUI;
                mainWindow.DataContext = viewModel;

                // The handle is fetched again right before SetOwner so the window is owned by the
                // Revit main window that is current at that moment.
                CommonDataObj.GetRevitHandle();
                viewModel.SetOwner(mainWindow, CommonDataObj.windowHandle);
                mainWindow.Show();
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, CommonData.CommonDataObj.AppData, CommonDataObj.GetErrorLogDirectory());
            }
        }
    }
}

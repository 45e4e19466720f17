/*
 * Gathers parameter data from the active Revit document and its loaded links, then opens the
 * manual-mapper window. After a license check, it walks every category from ConstantData twice.
 * The first pass records writable parameter names for host elements, and for the first linked
 * document that has elements of that category. The second pass records, per category, the host
 * element count paired with its writable parameter names. The results go into static fields of
 * ManualMapperSettingsViewModel before the modal MainWindow is shown.
 */
using Autodesk.Revit.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using GalriDor.Common;
using GalriDor;
using Autodesk.Revit.UI;
using EvtaRia;
using Autodesk.Revit.DB;
using DOT_Tool_Utils;
using GalriDor.ViewModel;
using System.Windows.Forms;
using static GalriDor.Common.UI_Common;
using DOT_Tool;
using DOT_Tool.Handler;
using DOT_Tool.UpdaterEvents;

namespace DotTool.Commands
{
    [Transaction(TransactionMode.Manual)]
    public class MainWindowCommand : IExternalCommand
    {
        /// <summary>
        /// Starts true and is cleared in Execute when no link instance has a loaded document; it
        /// reaches the view model only when dicElementColl has entries.
        /// </summary>
        bool _linkModelAvailable = true;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var tLicCheck = AccessibleData.CheckLicense();
            // Only a full license or a valid trial passes; any other status shows an error built
            // from two resource strings and returns Failed before the document is read.
            if (tLicCheck != LicenseCheckStatus.Sucess && tLicCheck != LicenseCheckStatus.TrialValid)
            {
                UI_Common.UICommonData.ShowErrorMessage(StringResources.ReadString(1630), StringResources.ReadString(1669));
                return Result.Failed;
            }

            new LogWriter_Error();

            var uiApp = commandData.Application;
            var doc = uiApp.ActiveUIDocument.Document;
            CommonData.CommonDataObj.uiApp = commandData.Application;
            // Link instances are gathered once here and reused for every category in the loop
            // below.
            var tlinkInstanceList = new FilteredElementCollector(doc).WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_RvtLinks)
                                                                                            .OfType<RevitLinkInstance>().ToList();

            // Links count as available only if at least one instance returns a loaded document, so
            // a model whose links all return null from GetLinkDocument also gets false.
            if (tlinkInstanceList == null || !tlinkInstanceList.Any() || tlinkInstanceList.All(x => x.GetLinkDocument() == null))
                _linkModelAvailable = false;

            //Collect Source and Destination parameter names
            var dicSrcHostElementColl = new Dictionary<string,List<string>>();
            var dicSrcLinkedElementColl = new Dictionary<string, List<string>>();

            var tAllBuiltInCategories = ConstantData.GetAllBuiltInCategory();
            foreach (var bltInCategory in tAllBuiltInCategories)
            {
                List<string> lstHostParamNames = new List<string>();
                List<string> lstLinkedParamNames = new List<string>();

                var tElements = new FilteredElementCollector(doc).WhereElementIsNotElementType().OfCategory(bltInCategory).ToElements();
                IList<Element> tLinkedElements = new List<Element>();

                //Collect host element parameter names
                if (tElements != null && tElements.Any())
                {
                    lstHostParamNames = ExecutionHandler.GetNotReadOnlyParamNames(tElements);
                }

                //Collect linked element parameter names
                foreach (var tLinkInstance in tlinkInstanceList)
                {
                    var tDoc = tLinkInstance.GetLinkDocument();
                    if (tDoc != null)
                    {
                        tLinkedElements = new FilteredElementCollector(tDoc).WhereElementIsNotElementType().OfCategory(bltInCategory).ToElements();
                        if (tLinkedElements != null && tLinkedElements.Any())
                        {
                            lstLinkedParamNames = ExecutionHandler.GetNotReadOnlyParamNames(tLinkedElements);
                            // Linked names come from a single document: the loop stops at the
                            // first link that has elements of this category, so later links are
                            // not read, and a category missing from every link keeps the empty
                            // list.
                            break;
                        }
                    }
                }
                // Dictionary.Add throws ArgumentException on a repeated key, so each qualified
                // category name must be unique; every category gets a host entry, with an empty
                // list when the document has none of its elements.
                dicSrcHostElementColl.Add(ConstantData.GetQualifiedCategoryName(bltInCategory), lstHostParamNames);
                if(lstLinkedParamNames != null)
                    dicSrcLinkedElementColl.Add(ConstantData.GetQualifiedCategoryName(bltInCategory), lstLinkedParamNames);
            }           
            

            // Maps a category name to a one-entry dictionary of element count to writable
            // parameter names; for example, a category with 12 elements becomes {12: names}, while
            // an empty category gets an empty inner dictionary.
            var dicElementColl = new Dictionary<string, Dictionary<int, List<string>>>();
            var dicElementParameterValue = new Dictionary<string, Dictionary<string, List<string>>>();

            var tAllElementDes = ConstantData.GetAllBuiltInCategory();

            foreach (var bltInCategory in tAllElementDes)
            {
                var dicParameterValue = new Dictionary<string, List<string>>();
                var tParameterList = new List<string>();
                var tCountParameter = new Dictionary<int, List<string>>();
                var tElements = new FilteredElementCollector(doc).WhereElementIsNotElementType().OfCategory(bltInCategory).ToElements();
                if (tElements.Any())
                {
                    // Besides returning the names, this call fills dicParameterValue, which is
                    // then stored per category in dicElementParameterValue.
                    tParameterList = ExecutionHandler.GetNotReadOnlyParamsAndValues(tElements, dicParameterValue);
                    tCountParameter.Add(tElements.Count(), tParameterList);
                }
                dicElementParameterValue.Add(ConstantData.GetQualifiedCategoryName(bltInCategory), dicParameterValue);
                dicElementColl.Add(ConstantData.GetQualifiedCategoryName(bltInCategory), tCountParameter);
            }
            if (dicElementColl.Any())
            {
                // The collected dictionaries and the link flag are assigned to static fields
                // before the window is constructed, so they hold this run's data when the dialog
                // opens.
                ManualMapperSettingsViewModel._dicSrcHostElementColl = dicSrcHostElementColl;
                ManualMapperSettingsViewModel._dicSrcLinkedElementColl = dicSrcLinkedElementColl;

                ManualMapperSettingsViewModel._dicElementColl = dicElementColl;
                ManualMapperSettingsViewModel._linkModelAvailable = _linkModelAvailable;
            }




            var mw = new MainWindow(DOT_PushButton.ManualMapperSettings);
            var windowVm = new MainWindowViewModel();

            // GetRevitHandle must run first, because SetOwner receives
            // CommonData.CommonDataObj.windowHandle as the owner handle.
            CommonData.CommonDataObj.GetRevitHandle();
            windowVm.SetOwner(mw, CommonData.CommonDataObj.windowHandle);
            // ShowDialog blocks until the window closes; its result is not checked, so the command
            // reports Succeeded however the dialog ends.
            mw.ShowDialog();            
            return Result.Succeeded;
        }
    }
}

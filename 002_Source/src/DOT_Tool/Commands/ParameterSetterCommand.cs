/*
 * Collects every element of each configured category in the active document and hands their
 * writable parameters and values to the parameter-setter window. The per-category element lists,
 * count-to-names maps and value maps are placed in static fields on UICommonData and
 * ParameterSetterViewModel before the modal MainWindow opens. When the dialog is confirmed, the
 * chosen values are written through UICommonData. If auto-mapping is also checked, an addition
 * updater is registered for the chosen destination category.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRia;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DOT_Tool.Handler;
using DOT_Tool.UpdaterEvents;
using GalriDor;
using GalriDor.Common;
using static GalriDor.Common.UI_Common;
using GalriDor.ViewModel;
using DOT_Tool_Utils;
using DotTool.Commands;

namespace DOT_Tool.Commands
{
    [Transaction(TransactionMode.Manual)]
    public class ParameterSetterCommand : IExternalCommand
    {
        /// <summary>
        /// Rebuilt on every Execute and keyed by qualified category name; the same instance is
        /// published to UICommonData._allElements.
        /// </summary>
        public Dictionary<string, List<Element>> allElements = null;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Anything other than a full license or a valid trial ends the command with Failed
            // before the document is read.
            var tLicCheck = AccessibleData.CheckLicense();
            if (tLicCheck != LicenseCheckStatus.Sucess && tLicCheck != LicenseCheckStatus.TrialValid)
            {
                UI_Common.UICommonData.ShowErrorMessage(StringResources.ReadString(1630), StringResources.ReadString(1669));
                return Result.Failed;
            }

            new LogWriter_Error();
            // Created before the dialog so it is ready to register addition events once the user
            // confirms.
            var _registerIUpdaterEvents = new RegisterIUpdaterEvents();
            

            var uiApp = commandData.Application;
            CommonData.CommonDataObj.uiApp = commandData.Application;
            var doc = uiApp.ActiveUIDocument.Document;

            allElements = new Dictionary<string, List<Element>>();
            var dicElementColl = new Dictionary<string, Dictionary<int,List<string>>>();
            var dicElementParameterValue = new Dictionary<string, Dictionary<string, List<string>>>();
            var tAllElementDes = ConstantData.GetAllBuiltInCategory();
            foreach (var bltInCategory in tAllElementDes)
            {
                var dicParameterValue = new Dictionary<string, List<string>>();
                var tParameterList = new List<string>();
                var tCountParameter = new Dictionary<int, List<string>>();
                // ToList yields a List<Element> that can be stored in allElements; categories with
                // no elements still get an empty list.
                var tElements = new FilteredElementCollector(doc).WhereElementIsNotElementType().OfCategory(bltInCategory).ToElements().ToList();
                if (tElements.Any())
                {
                    tParameterList = ExecutionHandler.GetNotReadOnlyParamsAndValues(tElements, dicParameterValue);
                    // One entry keyed by element count, for example {5: names} for a category with
                    // five elements; empty categories keep an empty dictionary.
                    tCountParameter.Add(tElements.Count(), tParameterList);
                }

                dicElementParameterValue.Add(ConstantData.GetQualifiedCategoryName(bltInCategory), dicParameterValue);
                dicElementColl.Add(ConstantData.GetQualifiedCategoryName(bltInCategory), tCountParameter);
                allElements.Add(ConstantData.GetQualifiedCategoryName(bltInCategory), tElements);
                // Reassigned on every pass, but always to the same dictionary, so after the loop
                // it holds every category.
                UICommonData._allElements = allElements;
            }

            if(dicElementColl.Any())
            {
                ParameterSetterViewModel._dicElementColl = dicElementColl;
                ParameterSetterViewModel._dicElementParameterValue = dicElementParameterValue;
            }            

            var ms = new MainWindow(DOT_PushButton.ParameterSetter);
            var windowVm = new MainWindowViewModel();

            CommonData.CommonDataObj.GetRevitHandle();
            windowVm.SetOwner(ms, CommonData.CommonDataObj.windowHandle);
            
            
            var result = ms.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true applies values, so a false
            // or null result skips both the value update and the updater registration.
            if (result == true)
            {
                UICommonData.ExecuteParamValueSetterResult(doc, ParameterSetterViewModel._parameterSetterViewModel, result);
                if (UICommonData.auto_SetParameterSetterMapping.AutoSetMapping_Checked)
                {
                    foreach (var category in ConstantData.GetAllBuiltInCategory())
                    {
                        // The destination is found by comparing qualified names, so a DestEleType
                        // that matches no category registers nothing, and each matching category
                        // is registered once.
                        if (ConstantData.GetQualifiedCategoryName(category) == UICommonData.auto_SetParameterSetterMapping.DestEleType)
                        {
                            _registerIUpdaterEvents.RegisterAdditionEvent(UICommonData.additionElement, category);
                        }
                    }
                }
                
            }
            // Succeeded is returned whether or not the dialog was accepted.
            return Result.Succeeded;
        }        
    }
}

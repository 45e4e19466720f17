using EvtaRia;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalriDor.ViewModel;
using DOT_Tool_Utils.CommonData;
using DOT_Tool_Utils.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using UI_Common = GalriDor.Common.UI_Common;

namespace GalriDor.Externalevent
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class ZigZag_FinishEvent : ExternalEvents_ZigZagFinish<RenumberParameterHelperViewModel>
    {
        public ZigZag_FinishEvent()
        {
        }

        /// <summary>
        /// This Method is invoked from ExternalEventRequest. with the help of ExternalEvent.Raise() method.
        /// therefore this Method is executed in Revit API Context.
        /// </summary>
        /// <param name="uiApp">UIApplication</param>
        /// <param name="args">Arguments</param>
        public override void Execute(UIApplication uiApp, RenumberParameterHelperViewModel helperUI, RenumberParameterViewModel renumberParameterViewModel, List<string> numberingList, List<Element> lstSelectedElements, string destinationParam, SortingFilter sortingFilter)
        {
            Document doc = uiApp.ActiveUIDocument.Document;

            // Dictionary will is then set as defaultSource to datgrid
            // This list is passed to code, that is invoked when user presses proceed
            var tempDictionaryElementIdToValues = new Dictionary<ElementId, string>();

            var renumberData = numberingList;
            try
            {
                IList<Element> sortedElements = UI_Common.UICommonData.SortElementsBasedOnXYZ(lstSelectedElements, sortingFilter) ?? lstSelectedElements;

                int i = 0;
                using (var transGroup = new Transaction(doc, "Renumbering"))
                {
                    var status = transGroup.Start("Renumber elements");
                    var opt4 = transGroup.GetFailureHandlingOptions();
                    FailureHandlingOptions failOpt4 = opt4.SetFailuresPreprocessor(new GalriDor.Common.FailurePreprocessor.FailurePreproccessor());
                    foreach (Element ele in sortedElements)
                    {
                        Element type = doc.GetElement(ele.GetTypeId());
                        if (renumberParameterViewModel.ValidationCheckbox_IsChecked)
                        {
                            if (!UI_Common.UICommonData.IsValidationSuccess(ele, type, renumberParameterViewModel.SelectedValidationParam, renumberParameterViewModel.SelectedValidationParamValue))
                            {
                                continue;
                            }
                        }

                        var paramAlreadyExists = ele.GetParameters(destinationParam).FirstOrDefault();
                        if (paramAlreadyExists == null)
                            paramAlreadyExists = type?.GetParameters(destinationParam).FirstOrDefault();

                        if (paramAlreadyExists != null)
                        {
                            var value = UI_Common.UICommonData.GetParameterValue(paramAlreadyExists);
                            tempDictionaryElementIdToValues.Add(ele.Id, value);

                            UI_Common.UICommonData.SetParamValue(renumberData[i], paramAlreadyExists);
                            i++;
                        }
                    }
                    var opt5 = opt4.SetClearAfterRollback(true);
                    transGroup.SetFailureHandlingOptions(opt4);
                    var status1 = transGroup.Commit();
                }
            }
            catch (Exception appCrash)
            {
                LogWriter_Error.LogWriter?.Invoke(appCrash, CommonMessages.APPLICATION_CRASH_MESSAGE, CommonDataObj.GetErrorLogDirectory());
            }

            helperUI.DicElementIds = tempDictionaryElementIdToValues;

            // Reset the graphic overrides of the renumbered elements.
            try
            {
                var setting = new OverrideGraphicSettings();
                using (Transaction tran = new Transaction(doc))
                {
                    var status = tran.Start("reset colour");
                    var opt4 = tran.GetFailureHandlingOptions();
                    FailureHandlingOptions failOpt4 = opt4.SetFailuresPreprocessor(new GalriDor.Common.FailurePreprocessor.FailurePreproccessor());

                    foreach (var item in tempDictionaryElementIdToValues.Keys)
                    {
                        ElementId eleId = item;
                        Element selectedElement = doc.GetElement(eleId);
                        doc.ActiveView.SetElementOverrides(eleId, setting);
                    }
                    var opt5 = opt4.SetClearAfterRollback(true);
                    tran.SetFailureHandlingOptions(opt4);
                    var status1 = tran.Commit();
                }
            }
            catch (Exception appCrash)
            {
                LogWriter_Error.LogWriter?.Invoke(appCrash, CommonMessages.APPLICATION_CRASH_MESSAGE, CommonDataObj.GetErrorLogDirectory());
            }
        }
    }
}

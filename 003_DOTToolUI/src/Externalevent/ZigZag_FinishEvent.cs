/*
 * Writes a numbering sequence into a chosen parameter of the selected elements, then clears their
 * highlight, inside Revit's API context. Elements are sorted by position and optionally filtered
 * by a validation parameter. Each writable element receives the next value from numberingList in
 * one transaction. The previous values are collected by element id and given to the helper view
 * model, and a second transaction resets overrides on exactly those elements.
 */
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

            try
            {
                // If the sort returns null, the selection is used in its original order.
                IList<Element> sortedElements = UI_Common.UICommonData.SortElementsBasedOnXYZ(lstSelectedElements, sortingFilter) ?? lstSelectedElements;

                // i advances only when a value is written, so skipped elements use no number.
                // Example: sorted A, B, C with B failing validation gives A numberingList[0] and C
                // numberingList[1]. numberingList must have an entry for every writable element;
                // otherwise indexing throws, the catch logs it, and the uncommitted transaction is
                // rolled back when disposed.
                int i = 0;
                using (var trans = new Transaction(doc, "Renumbering"))
                {
                    trans.Start("Renumber elements");
                    var failOpt = trans.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new GalriDor.Common.FailurePreprocessor.FailurePreproccessor());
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

                        // The instance parameter is preferred. The type's parameter is used only
                        // when the instance has none with that name, and type may be null for
                        // elements without a type.
                        var param = ele.GetParameters(destinationParam).FirstOrDefault();
                        if (param == null)
                            param = type?.GetParameters(destinationParam).FirstOrDefault();

                        if (param != null)
                        {
                            var value = UI_Common.UICommonData.GetParameterValue(param);
                            // Dictionary.Add throws on a repeated id, so an element listed twice
                            // ends the loop through the catch.
                            tempDictionaryElementIdToValues.Add(ele.Id, value);

                            UI_Common.UICommonData.SetParamValue(numberingList[i], param);
                            i++;
                        }
                    }
                    failOpt.SetClearAfterRollback(true);
                    trans.SetFailureHandlingOptions(failOpt);
                    trans.Commit();
                }
            }
            catch (Exception appCrash)
            {
                LogWriter_Error.LogWriter?.Invoke(appCrash, CommonMessages.APPLICATION_CRASH_MESSAGE, CommonDataObj.GetErrorLogDirectory());
            }

            // Assigned whether or not the transaction committed; it holds the old values of every
            // element written before any exception.
            helperUI.DicElementIds = tempDictionaryElementIdToValues;

            // Reset the graphic overrides of the renumbered elements.
            try
            {
                var setting = new OverrideGraphicSettings();
                using (Transaction tran = new Transaction(doc))
                {
                    tran.Start("reset colour");
                    var failOpt = tran.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new GalriDor.Common.FailurePreprocessor.FailurePreproccessor());

                    // Only elements that were written are reset; skipped or validation-failed
                    // elements keep their overrides.
                    foreach (ElementId eleId in tempDictionaryElementIdToValues.Keys)
                    {
                        doc.ActiveView.SetElementOverrides(eleId, setting);
                    }
                    failOpt.SetClearAfterRollback(true);
                    tran.SetFailureHandlingOptions(failOpt);
                    tran.Commit();
                }
            }
            catch (Exception appCrash)
            {
                LogWriter_Error.LogWriter?.Invoke(appCrash, CommonMessages.APPLICATION_CRASH_MESSAGE, CommonDataObj.GetErrorLogDirectory());
            }
        }
    }
}

using EvtaRia;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using GalriDor.Common.FailurePreprocessor;
using GalriDor.ViewModel;
using DOT_Tool_Utils;
using DOT_Tool_Utils.CommonData;
using System;
using System.Collections.Generic;
using System.Linq;
using static GalriDor.Common.UI_Common;
using static GalriDor.Common.Subscription.SubscriptionCheck;

namespace GalriDor.Externalevent
{
    /// <summary>
    /// Click and go: numbers each picked element at once and keeps its old value for revert.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class EventHandlerElementSelectionArg : Renumber_ExternalEvent<RenumberParameterHelperViewModel>
    {
        public override void Execute(UIApplication uiApp, RenumberParameterHelperViewModel helperUI, RenumberParameterViewModel renumberParameterViewModel, List<string> numberingList, int elementsCount, string destinationParam, string hostElementType)
        {
            Document doc = uiApp.ActiveUIDocument.Document;
            // Rebuilt on every run: the key is a numbered element, the value its parameter value
            // from before this run.
            dicElementIdCollection = new Dictionary<ElementId, string>();
            count = 0;
            try
            {
                int eleCatId = ConstantData.GetCategoryId(hostElementType);
                // Ends when the helper window closes or every number is used. Cancelling the pick
                // throws, which ends the loop through the catch.
                while (!helperUI.isClosed && count < elementsCount)
                {
                    helperUI.LblCount = hostElementType + " Selected: " + count.ToString();
                    helperUI.DicElementIds = dicElementIdCollection;

                    Element element = doc.GetElement(uiApp.ActiveUIDocument.Selection.PickObject(ObjectType.Element).ElementId);
                    // A wrong category or an element already numbered is skipped without using up
                    // a number.
                    if (element.Category?.Id.IntegerValue != eleCatId || dicElementIdCollection.ContainsKey(element.Id))
                        continue;

                    Element type = doc.GetElement(element.GetTypeId());
                    if (renumberParameterViewModel.ValidationCheckbox_IsChecked && !UICommonData.IsValidationSuccess(element, type, renumberParameterViewModel.SelectedValidationParam, renumberParameterViewModel.SelectedValidationParamValue))
                        continue;

                    // The instance parameter wins; the type parameter is used only when the
                    // instance has none.
                    Parameter param = element.GetParameters(destinationParam).FirstOrDefault() ?? type?.GetParameters(destinationParam).FirstOrDefault();
                    if (param == null)
                        continue;

                    using (Transaction tran = new Transaction(doc, "Renumbering"))
                    {
                        tran.Start("Renumber element");
                        FailureHandlingOptions failOpt = tran.GetFailureHandlingOptions();
                        tran.SetFailureHandlingOptions(failOpt.SetFailuresPreprocessor(new FailurePreproccessor()));
                        dicElementIdCollection.Add(element.Id, UICommonData.GetParameterValue(param));
                        UICommonData.SetParamValue(numberingList[count], param);
                        tran.Commit();
                    }
                    count++;
                }
            }
            catch (Exception error)
            {
                LogWriter_Error.LogWriter?.Invoke(error, _logFile_ChangeParam, CommonDataObj.GetErrorLogDirectory());
            }
            // Shown again after the loop, because inside it the label is set before each pick and
            // misses the last one.
            helperUI.LblCount = hostElementType + " Selected: " + count.ToString();
            helperUI.DicElementIds = dicElementIdCollection;
        }
    }
}

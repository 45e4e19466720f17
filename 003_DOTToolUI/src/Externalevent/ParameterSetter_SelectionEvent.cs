using EvtaRia;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using GalriDor.Common.FailurePreprocessor;
using GalriDor.ViewModel;
using DOT_Tool_Utils;
using DOT_Tool_Utils.CommonData;
using DOT_Tool_Utils.Extension;
using System;
using System.Linq;

namespace GalriDor.Externalevent
{
    /// <summary>
    /// Picks the elements of the destination category for the Parameter Setter's selection mode and highlights them.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ParamValueSetter_SelectionEvent : ExternalEvents_ParamValueSetterFinish<ParameterSetterHelperViewModel>
    {
        /// <summary>
        /// PickObjects blocks until the user finishes picking. Pressing Esc raises
        /// OperationCanceledException, which is caught silently, and no highlight is applied.
        /// </summary>
        public override void Execute(UIApplication uiApp, ParameterSetterHelperViewModel helperUI, HelperButtonAction buttonAction, ParameterSetterViewModel parameterSetterViewModel)
        {
            Document document = uiApp.ActiveUIDocument.Document;
            try
            {
                // Resolved before picking, so a failure here is logged and no pick prompt is
                // shown.
                int eleCatId = ConstantData.GetCategoryId(parameterSetterViewModel.SelectedDestinationElementType);
                var references = uiApp.ActiveUIDocument.Selection.PickObjects(ObjectType.Element);

                OverrideGraphicSettings graphicSettings = new OverrideGraphicSettings();
                graphicSettings.SetProjectionLineColor(new Color(255, 128, 0));
                using (Transaction transaction = new Transaction(document))
                {
                    transaction.Start("Mark selected elements");
                    FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                    transaction.SetFailureHandlingOptions(failOpt.SetFailuresPreprocessor(new FailurePreproccessor()));
                    foreach (Reference reference in references)
                    {
                        Element element = document.GetElement(reference.ElementId);
                        // Elements with no category fail the comparison and are skipped. The Id
                        // check keeps the list free of duplicates, so repeated picks add to it
                        // without repeating elements.
                        if (element.Category?.Id.IntegerValue == eleCatId && !parameterSetterViewModel.selectedElements.Any(x => x.Id == element.Id))
                        {
                            parameterSetterViewModel.selectedElements.Add(element);
                            // The Finish event later clears this override with empty settings.
                            document.ActiveView.SetElementOverrides(element.Id, graphicSettings);
                        }
                    }
                    transaction.Commit();
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, CommonMessages.APPLICATION_CRASH_MESSAGE, CommonDataObj.GetErrorLogDirectory());
            }
        }
    }
}

/*
 * Lets the user pick elements one at a time in the active view, up to a requested count, and feeds
 * the picks back to a view model while the loop runs. Each accepted pick must belong to the
 * category named by hostElementType and must not already be picked; it is then drawn with orange
 * projection lines and stored. The view model holds references to the same list and dictionary, so
 * it sees every pick as it is added. Pressing Escape during a pick ends the whole selection
 * quietly.
 */
using EvtaRia;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using GalriDor.ViewModel;
using DOT_Tool_Utils;
using DOT_Tool_Utils.CommonData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace GalriDor.Externalevent
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class ZigZag_SelectionEvent : ExternalEvents_ZigZagSelection<RenumberParameterHelperViewModel>
    {
        public ZigZag_SelectionEvent()
        {
        }

        /// <summary>
        /// This Method is invoked from ExternalEventRequest. with the help of ExternalEvent.Raise() method. 
        /// therefore this Method is executed in Revit API Context.
        /// </summary>
        /// <param name="uiApp">UIApplication</param>
        /// <param name="args">Arguments</param>
        public override void Execute(UIApplication uiApp, RenumberParameterHelperViewModel helperUI, List<string> numberingList, int elementsCount, string destinationParam, string hostElementType)
        {
            Document doc = uiApp.ActiveUIDocument.Document;

            // Dictionary will is then set as defaultSource to datgrid
            // This list is passed to code, that is invoked when user presses proceed
            var tempDictionaryElementIdToValues = new Dictionary<ElementId, string>();
            var pickedElements = new List<Element>();

            try
            {
                // Orange override applied to every accepted element so picked items stand out in
                // the view.
                Color color = new Color(255, 128, 0);
                OverrideGraphicSettings setting = new OverrideGraphicSettings();
                setting.SetProjectionLineColor(color);

                // A do-while always runs at least once, so with elementsCount 0 one pick is still
                // requested; with 3, i goes 0, 1, 2 and the loop stops when i reaches 3.
                int i = 0;
                do
                {
                    // Lets the window stop the selection between picks once it has been closed.
                    if (helperUI.isClosed)
                        break;

                    helperUI.LblCount = hostElementType.ToString() + " Selected: " + pickedElements.Count.ToString();
                    helperUI.DicElementIds = tempDictionaryElementIdToValues;
                    helperUI.PickedElements = pickedElements;

                    // This method call is important for data exchange between window, to get received at backend.
                    System.Windows.Forms.Application.DoEvents();

                    Reference reference;
                    Element element;
                    // Repeats the pick until it yields an element of the right category that is
                    // not yet picked, or no element at all.
                    while (true)
                    {
                        reference = uiApp.ActiveUIDocument.Selection.PickObject(ObjectType.Element);
                        element = doc.GetElement(reference.ElementId);
                        if (element == null) { break; }

                        int eleCatId = 0;
                        // Turns the category name into its built-in category id; if several match,
                        // the last one wins, and with no match the id stays 0.
                        foreach (var item in ConstantData.GetAllBuiltInCategory())
                        {
                            if (hostElementType == ConstantData.GetQualifiedCategoryName(item))
                            {
                                eleCatId = (int)item;
                            }
                        }

                        if (eleCatId != element.Category.Id.IntegerValue)
                        {
                            System.Windows.MessageBox.Show("Selected category element has no value, Please skip / cancel from UI and select valid category element", Common.ErrorMessages.WARNING_MESSAGE);
                        }
                        else if (pickedElements.Any(selected => selected.Id == reference.ElementId))
                        {
                            System.Windows.MessageBox.Show("Selected element is duplicate, please invert and select other element", Common.ErrorMessages.WARNING_MESSAGE);
                        }
                        else
                        {
                            break;
                        }

                    }

                    // A null element skips the override and storage, but the pick still counts
                    // toward elementsCount.
                    if (element != null)
                    {
                        using (Transaction tran = new Transaction(doc))
                        {
                            tran.Start("reset colour");
                            var failOpt = tran.GetFailureHandlingOptions();
                            failOpt.SetFailuresPreprocessor(new GalriDor.Common.FailurePreprocessor.FailurePreproccessor());
                            doc.ActiveView.SetElementOverrides(element.Id, setting);

                            failOpt.SetClearAfterRollback(true);
                            // The options must be set on the transaction before Commit so the
                            // failure preprocessor takes effect.
                            tran.SetFailureHandlingOptions(failOpt);
                            tran.Commit();
                        }
                        pickedElements.Add(element);
                        // Values start empty; they are filled in later through the view model's
                        // dictionary reference.
                        tempDictionaryElementIdToValues.Add(reference.ElementId, "");
                    }
                    i++;
                } while (elementsCount > i);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
            }
            catch (Exception appCrash)
            {
                // Other errors are logged and end the selection, but the label below is still
                // refreshed.
                LogWriter_Error.LogWriter?.Invoke(appCrash, CommonMessages.APPLICATION_CRASH_MESSAGE, CommonDataObj.GetErrorLogDirectory());
            }
            // Refreshes the count after the loop, since the in-loop update runs before each pick
            // and misses the last one.
            helperUI.LblCount = hostElementType.ToString() + " Selected: " + pickedElements.Count.ToString();
        }
    }
}

/*
 * Revit external command that copies up to eight parameter values from one element picked inside a
 * linked model onto elements picked in the host model. It reads the entry whose Model is "Linked
 * Model Mapper" from a shared mapping list. That entry gives the source and destination category
 * names and up to eight source/destination parameter name pairs. After a license check and a check
 * that a loaded link exists, it runs a pick–validate–pick–copy round, and repeats the round while
 * the shared repeat-mode flag is set. All writes for one round happen in a single transaction. A
 * destination parameter missing on an instance is looked up on that element's type instead.
 */
using EvtaRia;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using DOT_Tool.Handler;
using GalriDor.Common;
using GalriDor.Common.FailurePreprocessor;
using static GalriDor.Common.UI_Common;
using DOT_Tool_Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
namespace DOT_Tool.Commands
{
    /// <summary>
    /// Manual mode means Revit opens no transaction for the command, so every model change below
    /// must run inside the explicit Transaction it creates.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class LinkedModelMapperCommand : IExternalCommand
    {
        /// <summary>
        /// Category name of the element to pick in the link, refreshed from the mapping entry on
        /// every Execute; IsValidElement compares against it.
        /// </summary>
        public string selectCmbItem;
        /// <summary>
        /// Category name of the host-model targets, also refreshed per Execute; turned into a
        /// category id for the host pick filter.
        /// </summary>
        public string selectdesCmbItem;
        public bool linkModelAvaiable = true;
        /// <summary>
        /// Returns Cancelled only when the license check rejects; every other path, including
        /// cancelled picks and the no-link case, ends with Succeeded.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Only the license values 3 and 0 let the command run; any other value shows the
            // message and stops before the document is touched.
            if (3 != ((int)AccessibleData.CheckLicense()) && 0 != ((int)AccessibleData.CheckLicense()))
            {
                UI_Common.UICommonData.ShowErrorMessage("License isn't Valid", "Information");
                return Result.Cancelled;
            }
            {
                new LogWriter_Error();
                Document doc = commandData.Application.ActiveUIDocument.Document;
                Selection sel = commandData.Application.ActiveUIDocument.Selection;
                Reference rf = null;
                // Picks the first mapping entry whose Model is "Linked Model Mapper"; its
                // SrcParamN/DesParamN names (N = 1..8) drive the copy loop below.
                Structure structure = UI_Common.UICommonData.manualMapperSetting.Where(x => x.Model == "Linked Model Mapper").FirstOrDefault();

                selectCmbItem = structure.SrcEleType;
                selectdesCmbItem = structure.DestEleType;

                // Collects link instances, not link types, so GetLinkDocument can be asked per
                // placed link.
                List<RevitLinkInstance> allRvtLinks = new FilteredElementCollector(doc).WhereElementIsNotElementType()
                .OfCategory(BuiltInCategory.OST_RvtLinks)
                .OfType<RevitLinkInstance>().ToList();

                // A link whose GetLinkDocument is null is not loaded; if every link is like that,
                // nothing can be picked from them, so only the message is shown.
                if (allRvtLinks == null || !(allRvtLinks.Any()) || allRvtLinks.All(x => x.GetLinkDocument() == null))
                {
                    MessageBox.Show("Please check Project have any Link file or not !", "Information");
                }
                else
                {
                    try
                    {
                        // Do-while so at least one round runs; the repeat flag is re-read after
                        // each round, so turning it off ends the loop at the next check.
                        do
                        {
                            // With ObjectType.LinkedElement the returned reference holds the
                            // host's link instance in ElementId and the element inside the link in
                            // LinkedElementId. Pressing Escape makes PickObject throw; the outer
                            // catch swallows it, which ends the loop and the command.
                            rf = sel.PickObject(ObjectType.LinkedElement, "Please Select the ( " + selectCmbItem + " ) from Link Model !!");
                            if (rf != null)
                            {
                                // The link instance is resolved in the host document, and the
                                // linked element is then resolved in that instance's own document.
                                RevitLinkInstance linkInstance = doc.GetElement(rf.ElementId) as RevitLinkInstance;
                                Document linkDocument = linkInstance.GetLinkDocument();
                                Element linkedElement = linkDocument.GetElement(rf.LinkedElementId);
                                // A linked element of the wrong category gets the message below,
                                // and the round ends without copying anything.
                                if (IsValidElement(linkedElement))
                                {
                                    try
                                    {
                                        // T is int here, so AllowElement compares the category's
                                        // integer id against this value. Example: if GetCategoryId
                                        // returns the id of the destination category, only host
                                        // elements in exactly that category can be picked.
                                        LinkedModelPickFilter<int> pickFilter = new LinkedModelPickFilter<int>();
                                        pickFilter.categoryId = ConstantData.GetCategoryId(selectdesCmbItem);
                                        // Cancelling this multi-pick throws into the empty catch
                                        // below it, so in repeat mode the next round starts again
                                        // at the linked-element pick.
                                        IList<Reference> rfs = sel.PickObjects(ObjectType.Element, pickFilter, "Please Select the Elements from Current Model !!");

                                        if (rfs.Count != 0)
                                        {
                                            // One transaction covers every picked target, so an
                                            // exception on any element discards the whole round's
                                            // writes.
                                            using (Transaction copyValue = new Transaction(doc, "Linked Model Mapper"))
                                            {
                                                try
                                                {
                                                    copyValue.Start("Copy Value");
                                                    FailureHandlingOptions cpyValOptions = copyValue.GetFailureHandlingOptions();
                                                    // SetFailuresPreprocessor returns the updated
                                                    // options; they only take effect on the transaction
                                                    // after SetFailureHandlingOptions below, which runs
                                                    // before Commit, where Revit processes failures.
                                                    cpyValOptions = cpyValOptions.SetFailuresPreprocessor(new FailurePreproccessor());

                                                    foreach (Reference r in rfs)
                                                    {
                                                        Element element = doc.GetElement(r.ElementId);
                                                        // The same linked element is the source for every
                                                        // target. GetParameters can return several
                                                        // parameters with one name, and the first is used.
                                                        Parameter srcParam = structure.SrcParam1 == null ? null : linkedElement.GetParameters(structure.SrcParam1).FirstOrDefault();
                                                        Parameter desParam = null;
                                                        if (structure.DesParam1 != null)
                                                        {
                                                            desParam = element.GetParameters(structure.DesParam1).FirstOrDefault();
                                                            // When the instance has no parameter of that name,
                                                            // the element type's parameter is used instead.
                                                            // Writing to a type parameter changes the value for
                                                            // every instance of that type.
                                                            if (desParam == null)
                                                            {
                                                                var evlTyp = doc.GetElement(element.GetTypeId());
                                                                desParam = evlTyp?.GetParameters(structure.DesParam1).FirstOrDefault();
                                                            }
                                                        }
                                                        // A pair is skipped silently when its name is unset
                                                        // or either side lacks the parameter; the remaining
                                                        // pairs still run.
                                                        if (srcParam != null && desParam != null)
                                                        {
                                                            UI_Common.UICommonData.SetParamValue(srcParam, desParam);
                                                        }
                                                        // srcParam is reused for each later slot; slots 2 to
                                                        // 8 repeat slot 1's lookup, type fallback and skip
                                                        // rules with their own name pair.
                                                        srcParam = structure.SrcParam2 == null ? null : linkedElement.GetParameters(structure.SrcParam2).FirstOrDefault();
                                                        Parameter desParam2 = null;
                                                        if (structure.DesParam2 != null)
                                                        {
                                                            desParam2 = element.GetParameters(structure.DesParam2).FirstOrDefault();
                                                            if (desParam2 == null)
                                                            {
                                                                var evlTyp = doc.GetElement(element.GetTypeId());
                                                                desParam2 = evlTyp?.GetParameters(structure.DesParam2).FirstOrDefault();
                                                            }
                                                        }
                                                        if (srcParam != null && desParam2 != null)
                                                        {
                                                            UI_Common.UICommonData.SetParamValue(srcParam, desParam2);
                                                        }
                                                        srcParam = structure.SrcParam3 == null ? null : linkedElement.GetParameters(structure.SrcParam3).FirstOrDefault();
                                                        Parameter desParam3 = null;
                                                        if (structure.DesParam3 != null)
                                                        {
                                                            desParam3 = element.GetParameters(structure.DesParam3).FirstOrDefault();
                                                            if (desParam3 == null)
                                                            {
                                                                var evlTyp = doc.GetElement(element.GetTypeId());
                                                                desParam3 = evlTyp?.GetParameters(structure.DesParam3).FirstOrDefault();
                                                            }
                                                        }
                                                        if (srcParam != null && desParam3 != null)
                                                        {
                                                            UI_Common.UICommonData.SetParamValue(srcParam, desParam3);
                                                        }
                                                        srcParam = structure.SrcParam4 == null ? null : linkedElement.GetParameters(structure.SrcParam4).FirstOrDefault();
                                                        Parameter desParam4 = null;
                                                        if (structure.DesParam4 != null)
                                                        {
                                                            desParam4 = element.GetParameters(structure.DesParam4).FirstOrDefault();
                                                            if (desParam4 == null)
                                                            {
                                                                var evlTyp = doc.GetElement(element.GetTypeId());
                                                                desParam4 = evlTyp?.GetParameters(structure.DesParam4).FirstOrDefault();
                                                            }
                                                        }

                                                        // Slot 4: same rules; a null SrcParam4 or DesParam4
                                                        // name leaves this slot doing nothing.
                                                        if (srcParam != null && desParam4 != null)
                                                        {
                                                            UI_Common.UICommonData.SetParamValue(srcParam, desParam4);
                                                        }
                                                        srcParam = structure.SrcParam5 == null ? null : linkedElement.GetParameters(structure.SrcParam5).FirstOrDefault();
                                                        Parameter desParam5 = null;
                                                        if (structure.DesParam5 != null)
                                                        {
                                                            desParam5 = element.GetParameters(structure.DesParam5).FirstOrDefault();
                                                            if (desParam5 == null)
                                                            {
                                                                var evlTyp = doc.GetElement(element.GetTypeId());
                                                                desParam5 = evlTyp?.GetParameters(structure.DesParam5).FirstOrDefault();
                                                            }
                                                        }
                                                        if (srcParam != null && desParam5 != null)
                                                        {
                                                            UI_Common.UICommonData.SetParamValue(srcParam, desParam5);
                                                        }

                                                        srcParam = structure.SrcParam6 == null ? null : linkedElement.GetParameters(structure.SrcParam6).FirstOrDefault();
                                                        Parameter desParam6 = null;
                                                        if (structure.DesParam6 != null)
                                                        {
                                                            desParam6 = element.GetParameters(structure.DesParam6).FirstOrDefault();
                                                            if (desParam6 == null)
                                                            {
                                                                var evlTyp = doc.GetElement(element.GetTypeId());
                                                                desParam6 = evlTyp?.GetParameters(structure.DesParam6).FirstOrDefault();
                                                            }
                                                        }
                                                        // Slot 6 copies only when both the linked source and
                                                        // the instance-or-type destination were found.
                                                        if (srcParam != null && desParam6 != null)
                                                        {
                                                            UI_Common.UICommonData.SetParamValue(srcParam, desParam6);
                                                        }
                                                        srcParam = structure.SrcParam7 == null ? null : linkedElement.GetParameters(structure.SrcParam7).FirstOrDefault();
                                                        Parameter desParam7 = null;
                                                        if (structure.DesParam7 != null)
                                                        {
                                                            desParam7 = element.GetParameters(structure.DesParam7).FirstOrDefault();
                                                            if (desParam7 == null)
                                                            {
                                                                var evlTyp = doc.GetElement(element.GetTypeId());
                                                                desParam7 = evlTyp?.GetParameters(structure.DesParam7).FirstOrDefault();
                                                            }
                                                        }
                                                        if (srcParam != null && desParam7 != null)
                                                        {
                                                            UI_Common.UICommonData.SetParamValue(srcParam, desParam7);
                                                        }
                                                        srcParam = structure.SrcParam8 == null ? null : linkedElement.GetParameters(structure.SrcParam8).FirstOrDefault();
                                                        Parameter desParam8 = null;
                                                        if (structure.DesParam8 != null)
                                                        {
                                                            desParam8 = element.GetParameters(structure.DesParam8).FirstOrDefault();
                                                            if (desParam8 == null)
                                                            {
                                                                var evlTyp = doc.GetElement(element.GetTypeId());
                                                                desParam8 = evlTyp?.GetParameters(structure.DesParam8).FirstOrDefault();
                                                            }
                                                        }

                                                        // Slot 8 is the last pair; mapping entries carry no
                                                        // further parameter names for this loop.
                                                        if (srcParam != null && desParam8 != null)
                                                        {
                                                            UI_Common.UICommonData.SetParamValue(srcParam, desParam8);
                                                        }
                                                    }
                                                    // Clears pending failure messages if the commit ends
                                                    // in rollback, so they don't remain for the next
                                                    // transaction.
                                                    cpyValOptions.SetClearAfterRollback(true);
                                                    copyValue.SetFailureHandlingOptions(cpyValOptions);
                                                    copyValue.Commit();
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Reached with the transaction still open. Disposing
                                                    // an uncommitted Revit transaction at the end of the
                                                    // using block rolls it back, so no partial copy
                                                    // stays.
                                                    LogWriter_Error.LogWriter?.Invoke(ex, "Exception occured in LinkedModelMapperCommand : ", CommonData.CommonDataObj.GetErrorLogDirectory());
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                                else
                                {

                                    // Shown when the picked linked element's category does not
                                    // match selectCmbItem; in repeat mode the user can pick again.
                                    MessageBox.Show("Please Select the ( " + selectCmbItem + " ) from Link Model !!", "Information");
                                }

                            }
                        } while (CommonData.CommonDataObj.IsRepeatMode);
                    }
                    catch (Exception ex)
                    {
                    }
                }
                // Detaches the static FailuresProcessing handler from the application-wide event.
                // A static method gives an equal delegate each time, so this matches any earlier
                // subscription of the same handler.
                doc.Application.FailuresProcessing -= new EventHandler<FailuresProcessingEventArgs>(FailuresProcessing);
                return Result.Succeeded;
            }

        }

        /// <summary>
        /// While subscribed, this deletes every warning raised during failure processing in any
        /// transaction of the session, not only this command's; errors are not deleted by this
        /// call.
        /// </summary>
        private static void FailuresProcessing(object sender, FailuresProcessingEventArgs e)
        {
            FailuresAccessor fa = e.GetFailuresAccessor();
            fa.DeleteAllWarnings();
        }

        /// <summary>
        /// True only when the element's category is a built-in category whose qualified name equals
        /// selectCmbItem. Example: if the name maps to category C, an element passes only when
        /// Category.Id.IntegerValue equals (int)C. An element with no category, or a name matching
        /// no built-in category, gives false.
        /// </summary>
        private bool IsValidElement(Element input)
        {
            // Several built-in categories may share a qualified name; the loop keeps scanning, so
            // a match with any of them is accepted.
            foreach (BuiltInCategory bc in ConstantData.GetAllBuiltInCategory())
            {
                if (selectCmbItem == ConstantData.GetQualifiedCategoryName(bc))
                {
                    if (input.Category != null && input.Category.Id.IntegerValue == (int)bc)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Selection filter that admits only elements whose category integer id equals categoryId.
    /// Comparison uses Equals on a boxed int, so a T other than int never matches.
    /// </summary>
    public class LinkedModelPickFilter<T> : ISelectionFilter
    {
        public T categoryId { get; set; }

        public bool AllowElement(Element e)
        {
            // Elements without a category, such as some internal or view-specific elements, are
            // always rejected.
            if (e.Category != null)
            {
                int x = e.Category.Id.IntegerValue;
                return x.Equals(categoryId);
            }
            return false;
        }

        /// <summary>
        /// Rejects every sub-element reference such as faces or edges; with ObjectType.Element
        /// picks, acceptance rests on AllowElement.
        /// </summary>
        public bool AllowReference(Reference r, XYZ p)
        {
            return false;
        }
    }
}

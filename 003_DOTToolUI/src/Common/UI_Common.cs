/*
 * Keeps a shared singleton that writes parameter values onto Revit elements in two ways. A bulk
 * setter writes up to eight fixed values to elements taken from a cached project list, the active
 * view or a user selection. A proximity mapper copies parameter values from elements of a linked
 * document onto host elements whose bounding boxes fall near them; when the source is grids, it
 * writes grid-intersection labels instead. Each run writes inside one transaction that has a
 * failure preprocessor, and destination and validation lookups try the instance parameter before
 * the type parameter. The mapper leaves state on the singleton (coll, linkGridIntersections,
 * intersectgrids, gridColl, proximityAdditionEventElement) that updater registration then reads,
 * and LevelInfo must already be filled for Z clamping.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using DOT_Tool.UpdaterEvents;
using GalriDor.Externalevent;
using GalriDor.ViewModel;
using DOT_Tool_Utils;
using DOT_Tool_Utils.Extension;
using GalriDor.Common.FailurePreprocessor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using EvtaRia;
using DOT_Tool_Utils.CommonData;

namespace GalriDor.Common
{
    using View = Autodesk.Revit.DB.View;
    /// <summary>
    /// Holds both the mapping logic and the cross-call state it produces, so callers normally reach
    /// it through UICommonData rather than by constructing new instances; a separate instance would
    /// start with empty element caches and level data.
    /// </summary>
    public class UI_Common
    {
        /// <summary>
        /// Registers addition updaters at the end of LinkModelmethod when automatic mapping is
        /// requested; it is created once per UI_Common instance, so all registrations go through
        /// the singleton's registrar.
        /// </summary>
        RegisterIUpdaterEvents registerUpdaterEvent = new RegisterIUpdaterEvents();

        #region Singletone
        /// <summary>
        /// Singietone
        /// </summary>
        private static UI_Common uI_Common;
        /// <summary>
        /// Created lazily on first read and reused afterwards, so every field below is state shared
        /// by all callers for the lifetime of the add-in. Several methods call back into
        /// UICommonData explicitly, so they act on the singleton even when invoked on another
        /// instance.
        /// </summary>
        public static UI_Common UICommonData
        {
            get
            {
                if (uI_Common == null)
                {
                    uI_Common = new UI_Common();
                }
                return uI_Common;
            }
        }
        #endregion

        #region Variables
        /// <summary>
        /// Elements cached per destination type name; ExecuteParamValueSetterResult looks up the
        /// list whose key equals SelectedDestinationElementType, so keys must use the same
        /// qualified category names that ConstantData.GetQualifiedCategoryName produces.
        /// </summary>
        public Dictionary<String, List<Element>> _allElements = new Dictionary<string, List<Element>>();

        public List<Tuple<IntersectionResult, List<string>>> gridmap = new List<Tuple<IntersectionResult, List<string>>>();

        public List<Tuple<IntersectionResult, List<string>>> Gridmapcoll = new List<Tuple<IntersectionResult, List<string>>>();

        public List<Grid> gridColl = new List<Grid>();

        /// <summary>
        /// Overwritten each time the View selection method runs, holding the non-type elements of
        /// the matching category in the document's active view at that moment.
        /// </summary>
        public IList<Element> activeViewElements { get; set; }

        /// <summary>
        /// Grid intersections exposed to other code: GridIntersection appends to it, and
        /// LinkModelmethod replaces it with the linked-grid intersection list when automatic
        /// updating is on, after which both names refer to the same list object.
        /// </summary>
        public List<Tuple<IntersectionResult, List<string>, double>> intersectgrids { get; set; }

        /// <summary>
        /// Pairs of linked grids already found in the current grid run, each with its intersection
        /// result, the two grid names and the lower of the two grids' top Z values;
        /// IsContainIntersectingGrids consults this list to keep each pair once.
        /// </summary>
        private List<Tuple<IntersectionResult, List<string>, double>> linkGridIntersections { get; set; }
        public double DistFromSrc;
        public string ValidationEnabledMessage = "Only the elements whose validation parameter has the selected value will be renumbered.";
        public XYZ parambasePoint { get; set; }

        /// <summary>
        /// Host document for the proximity mapper, assigned from the active UI document at the
        /// start of LinkModelmethod; destination elements are collected from it, while source
        /// elements come from linkDoc.
        /// </summary>
        Document doc;

        /// <summary>
        /// Source elements collected from the linked document; LinkModelmethod only replaces it
        /// when a category matches, so with no match it keeps whatever an earlier run left here.
        /// </summary>
        public List<Element> coll = new List<Element>();


        public List<Tuple<String, String, Element>> sheetscat { get; set; }

        /// <summary>
        /// Per-level Z band as (level name, lower Z, upper Z), read by GetZValue to keep search
        /// boxes inside the source element's level; it must be filled before LinkModelmethod maps
        /// instance categories.
        /// </summary>
        public List<Tuple<string, double, double>> LevelInfo = new List<Tuple<string, double, double>>();

        //User manual mapping module
        public Auto_ProximityParameterMapper auto_ProximityParameterMapper { get; set; }
        public string manualmapperSelecDesParam { get; set; }
        public bool IsHostChecked_Manual { get; set; }
        public Auto_SetParameterSetterMapping auto_SetParameterSetterMapping { get; set; }
        public List<Structure> manualMapperSetting { get; set; }
        public Structure_RenumberParameterSetting renumberParameterSetting { get; set; }
        public Structure_FamilyConfiguratorAutoSetting familyConfiguratorAutoSetting { get; set; }
        public Document linkDoc { get; set; }
        public EventHandlerWithFamily eventHandlerWithFamily { get; set; }

        public Element additionElement { get; set; }

        /// <summary>
        /// Last destination element visited by the proximity mapper; after a run it is the element
        /// passed to RegisterAdditionEvent for the destination category.
        /// </summary>
        public Element proximityAdditionEventElement { get; set; }

        #endregion

        #region method
        /// <summary>
        /// Concurrent With Parameter Setter
        /// </summary>
        /// <param name="parameterValueSetter"></param>
        public void ExecuteParamValueSetterResult(Document doc, ParameterSetterViewModel parameterValueSetter, bool? result)
        {
            // Acts only when the dialog result is true; null or false returns without touching the
            // model. Each branch walks every built-in category and matches it to the chosen
            // destination type by qualified name, so at most the matching category triggers a
            // write.
            try
            {
                if (result == true)
                {
                    switch (parameterValueSetter.SelectionMethod)
                    {
                        case SelectionMethod.Project:
                            {
                                foreach (var category in ConstantData.GetAllBuiltInCategory())
                                {
                                    // Looks up the cached project-wide list for the destination
                                    // type; FirstOrDefault gives null when no key matches.
                                    var lstElements = _allElements.Where(x => x.Key == parameterValueSetter.SelectedDestinationElementType).Select(x => x.Value).FirstOrDefault();
                                    if (parameterValueSetter.SelectedDestinationElementType == ConstantData.GetQualifiedCategoryName(category))
                                    {
                                        SetConcurrentParameter(doc, lstElements, parameterValueSetter);
                                    }
                                }
                                break;
                            }
                        case SelectionMethod.View:
                            {
                                foreach (var category in ConstantData.GetAllBuiltInCategory())
                                {
                                    var lstElements = _allElements.Where(x => x.Key == parameterValueSetter.SelectedDestinationElementType).Select(x => x.Value).FirstOrDefault();
                                    if (parameterValueSetter.SelectedDestinationElementType == ConstantData.GetQualifiedCategoryName(category))
                                    {
                                        // Collects fresh from the active view at run time instead
                                        // of using the cache, and stores the result on
                                        // activeViewElements so other code can see which elements
                                        // were targeted.
                                        activeViewElements = new FilteredElementCollector(doc, doc.ActiveView.Id).WhereElementIsNotElementType().OfCategory(category).ToElements();
                                        SetConcurrentParameter(doc, activeViewElements, parameterValueSetter);
                                    }
                                }
                                break;
                            }
                        case SelectionMethod.Selection:
                            {
                                foreach (var category in ConstantData.GetAllBuiltInCategory())
                                {
                                    if (parameterValueSetter.SelectedDestinationElementType == ConstantData.GetQualifiedCategoryName(category))
                                    {
                                        // Uses the elements the user picked, unfiltered by
                                        // category; the category loop only confirms that the
                                        // destination type names a known category.
                                        SetConcurrentParameter(doc, parameterValueSetter.selectedElements, parameterValueSetter);
                                    }
                                }
                                break;
                            }
                        default:
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception thrown while choosing elements is logged to the error directory
                // and the method returns normally, so a caller cannot tell from the return whether
                // values were written.
                LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 398", CommonDataObj.GetErrorLogDirectory());
            }
        }


        /// <summary>
        /// Concurrent Parameter setter
        /// </summary>       
        /// <param name="doc"></param>
        /// <param name="lstElements"></param>
        /// <param name="paramSetterTask"></param>
        private void SetConcurrentParameter(Document doc, IList<Element> lstElements, ParameterSetterViewModel paramSetterTask)
        {
            // Writes all values for all elements in one transaction, so a single Commit covers the
            // whole batch rather than one commit per element.
            try
            {
                using (Transaction concurrentTransaction = new Transaction(doc, "SetConcurrentParameter"))
                {
                    concurrentTransaction.Start("DataCreation In SetConcurrentParameter");
                    // GetFailureHandlingOptions hands back an options object that only takes
                    // effect once passed back through SetFailureHandlingOptions, which happens
                    // just before Commit so the preprocessor governs failures raised at commit.
                    FailureHandlingOptions failOpt = concurrentTransaction.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new FailurePreproccessor());

                    foreach (var element in lstElements)
                    {
                        // Records the element being processed on the singleton; after the loop it
                        // holds the last element in the list, or the previous value if the list
                        // was empty.
                        additionElement = element;
                        // The type element is fetched so that parameter lookups can fall back to
                        // type parameters when the instance does not carry the named parameter.
                        var destinationElementType = doc.GetElement(element.GetTypeId());
                        if (paramSetterTask.ValidationNeeded)
                        {
                            // With validation on, elements whose validation parameter does not
                            // read as the chosen value are skipped entirely, and none of the eight
                            // fields is written to them.
                            if (!IsValidationSuccess(element, destinationElementType, paramSetterTask.SelectedValidationParam, paramSetterTask.SelectedValidationParamValue))
                                continue;
                        }

                        // The eight parameter and value slots are applied in order; each slot set
                        // to "None" or with an empty value is skipped inside CheckAndSetParameter,
                        // so unused slots cost nothing.
                        CheckAndSetParameter(paramSetterTask.param1, paramSetterTask.value1, element, destinationElementType);
                        CheckAndSetParameter(paramSetterTask.param2, paramSetterTask.value2, element, destinationElementType);
                        CheckAndSetParameter(paramSetterTask.param3, paramSetterTask.value3, element, destinationElementType);
                        CheckAndSetParameter(paramSetterTask.param4, paramSetterTask.value4, element, destinationElementType);
                        CheckAndSetParameter(paramSetterTask.param5, paramSetterTask.value5, element, destinationElementType);
                        CheckAndSetParameter(paramSetterTask.param6, paramSetterTask.value6, element, destinationElementType);
                        CheckAndSetParameter(paramSetterTask.param7, paramSetterTask.value7, element, destinationElementType);
                        CheckAndSetParameter(paramSetterTask.param8, paramSetterTask.value8, element, destinationElementType);
                    }
                    // Clearing after rollback means failures that caused a rollback are not
                    // reported again afterwards.
                    failOpt.SetClearAfterRollback(true);
                    concurrentTransaction.SetFailureHandlingOptions(failOpt);

                    concurrentTransaction.Commit();
                }
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 481", CommonDataObj.GetErrorLogDirectory());
            }
        }


        /// <summary>
        /// Validation with parameter value
        /// </summary>
        /// <param name="destionationElement"></param>
        /// <param name="paramrterName"></param>
        /// <param name="paramValue"></param>
        /// <param name="typeElement"></param>
        public bool IsValidationSuccess(Element destionationElement, Element typeElement, string paramrterName, string paramValue)
        {
            // Starts false so a missing parameter, or an exception while reading it, counts as a
            // failed validation.
            bool validationSuccess = false;
            try
            {
                // Instance parameter first, type parameter second; only the first parameter with
                // the given name is considered when several share it.
                var param = destionationElement.GetParameters(paramrterName).FirstOrDefault();
                if (param == null)
                {
                    param = typeElement.GetParameters(paramrterName).FirstOrDefault();
                }
                if (param != null)
                {
                    string parammValue = UICommonData.GetParameterValue(param);
                    // Blank values compare as "NA", so choosing "NA" as the validation value
                    // matches elements whose parameter is empty or unreadable. Example: a
                    // parameter holding "" becomes "NA" and passes when paramValue is "NA".
                    parammValue = String.IsNullOrEmpty(parammValue) ? "NA" : parammValue;

                    // Plain ordinal string comparison, so case and formatting must match the text
                    // GetParameterValue produces, such as its decimal formatting of doubles.
                    if (paramValue == parammValue)
                        validationSuccess = true;
                }
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 525", CommonDataObj.GetErrorLogDirectory());
            }
            return validationSuccess;
        }


        /// <summary>
        /// SetDestinaionParam
        /// </summary>
        /// <param name="linkParam"></param>
        /// <param name="destinatonParamName"></param>
        /// <param name="destionationElement"></param>
        /// <param name="typeElement"></param>
        public void SetDestinaionParam(Parameter linkParam, string destinatonParamName, Element destionationElement, Element typeElement)
        {
            // Finds the destination parameter on the instance, then on the type; typeElement may
            // be null, in which case param stays null and nothing is written.
            var param = destionationElement.GetParameters(destinatonParamName).FirstOrDefault();

            if (param == null)
            {
                param = typeElement?.GetParameters(destinatonParamName).FirstOrDefault();
            }

            // Delegates to the singleton's converter, which reads linkParam as text and converts
            // it to the destination's storage type.
            UICommonData.SetParamValue(linkParam, param);
        }


        /// <summary>
        /// SetParamValue
        /// </summary>
        /// <param name="linkEleParam"></param>
        /// <param name="param"></param>
        public string SetParamValue(Parameter linkEleParam, Parameter param)
        {
            // Empty is returned both when param is null and when the value could not be converted,
            // so callers cannot tell those cases apart from the result alone.
            String newValue = string.Empty;
            if (param != null)
            {
                try
                {
                    // The source is always turned into text first, whatever its own storage type,
                    // and that text is parsed again for numeric destinations.
                    string value = UICommonData.GetParameterValue(linkEleParam);
                    // String and ElementId destinations receive the text unchanged, and the result
                    // is reported only when Set returns true.
                    if (param.StorageType == StorageType.String || param.StorageType == StorageType.ElementId)
                    {
                        var ok = param.Set(value);
                        if (ok) newValue = value;
                    }

                    else if (param.StorageType == StorageType.Double)
                    {
                        // Parsed with the current culture; a source double formatted by
                        // GetParameterValue parses back to the same internal-unit number. Example:
                        // a length of 10.5 feet becomes "10.5" and is set as 10.5.
                        if (double.TryParse(value, out double parsedDoubleLinkValue))
                        {
                            param.Set(parsedDoubleLinkValue);
                            newValue = parsedDoubleLinkValue.ToString();
                        }
                    }

                    else if (param.StorageType == StorageType.Integer)
                    {
                        // Integer destinations accept only whole-number text: "3" sets 3, while
                        // "3.5" fails to parse and leaves the parameter unchanged with empty
                        // returned.
                        if (int.TryParse(value, out int parsedIntLinkValue))
                        {
                            param.Set(parsedIntLinkValue);
                            newValue = parsedIntLinkValue.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Set or parse exceptions are logged and the method returns whatever newValue
                    // held at that point, normally empty.
                    LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 622", CommonDataObj.GetErrorLogDirectory());
                }
            }
            return newValue;
        }


        /// <summary>
        /// GridIntersection
        /// </summary>
        /// <param name="baseGrid"></param>
        /// <param name="againstGrids"></param>
        /// <returns></returns>
        public List<Tuple<IntersectionResult, List<string>, double>> GridIntersection(Grid baseGrid, List<Grid> againstGrids)
        {
            // Compares one grid against a list and appends new crossing pairs to intersectgrids,
            // returning that same list; intersectgrids must already be non-null, and the duplicate
            // check uses linkGridIntersections rather than intersectgrids.
            Curve baseCurve = baseGrid.Curve;
            try
            {
                foreach (var againstGrid in againstGrids)
                {
                    List<string> gridnames = new List<string>();
                    Curve gridCurve = againstGrid.Curve;
                    IntersectionResultArray results;

                    // Only an Overlap result, where the two curves actually cross, is recorded;
                    // curves that are disjoint or equal produce no entry.
                    SetComparisonResult intersectResult = baseCurve.Intersect(gridCurve, out results);
                    if (intersectResult == SetComparisonResult.Overlap)
                    {
                        foreach (IntersectionResult iResult in results)
                        {
                            // The names are added to one list per against-grid, so a second
                            // intersection point of the same pair grows this already-stored list
                            // to four names and the pair then tests as already present; only the
                            // first point per pair is kept.
                            gridnames.Add(baseGrid.Name);
                            gridnames.Add(againstGrid.Name);

                            Outline baseOutline = baseGrid.GetExtents();
                            Outline gridOutline = againstGrid.GetExtents();
                            // Keeps the lower of the two grids' top Z values, which later becomes
                            // the upper Z of the search box at that intersection.
                            double max = 0;
                            if (baseOutline.MaximumPoint.Z <= gridOutline.MaximumPoint.Z)
                                max = baseOutline.MaximumPoint.Z;
                            else
                                max = gridOutline.MaximumPoint.Z;
                            if (IsContainIntersectingGrids(gridnames) == false)
                                intersectgrids.Add(Tuple.Create(iResult, gridnames, max));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 678", CommonDataObj.GetErrorLogDirectory());
            }
            return intersectgrids;
        }


        /// <summary>
        /// The following expression check whether the grid names contain in lstintersecting grid or not
        /// </summary>
        /// <param name="gridNames"></param>
        /// <returns></returns>
        public bool IsContainIntersectingGrids(List<string> gridNames)
        {
            try
            {
                // With no intersection list yet, every pair counts as new.
                if (linkGridIntersections != null)
                {
                    foreach (var item in linkGridIntersections)
                    {
                        var itemGrid = item.Item2.ToList();
                        // Order-insensitive comparison of the first two names, so pair (A,1)
                        // matches a stored (1,A); gridNames must hold at least two entries.
                        if (gridNames[0] == itemGrid[0] && gridNames[1] == itemGrid[1] || gridNames[0] == itemGrid[1] && gridNames[1] == itemGrid[0])
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 717", CommonDataObj.GetErrorLogDirectory());
            }
            return false;
        }


        /// <summary>
        /// GetParameterValue
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public string GetParameterValue(Parameter param)
        {
            // Stays null for storage types other than the four handled and for any exception, such
            // as a null param.
            String value = null;
            try
            {
                if (param.StorageType == StorageType.ElementId)
                {
                    // ElementId parameters are read through their display string (for example a
                    // level's name), not the numeric id.
                    value = param.AsValueString();
                }
                else if (param.StorageType == StorageType.String)
                    value = param.AsValueString() != null ? param.AsValueString() : param.AsString();

                else if (param.StorageType == StorageType.Double)
                    value = param.AsDouble().ToString();

                else if (param.StorageType == StorageType.Integer)
                    value = param.AsInteger().ToString();
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 765", CommonDataObj.GetErrorLogDirectory());
            }
            return value;
        }


        /// <summary>
        /// CheckAndSetParameter
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        /// <param name="ele"></param>
        public void CheckAndSetParameter(string parameter, string value, Element ele, Element typeElement)
        {
            // "None" is the slot's unused marker; a slot is applied only when a real parameter
            // name and a non-empty value are both present.
            if (parameter != "None" && !string.IsNullOrEmpty(value))
            {
                var param = ele.GetParameters(parameter).FirstOrDefault();
                if (param == null)
                {
                    // typeElement may be null; then param stays null and SetParamValue does
                    // nothing.
                    param = typeElement?.GetParameters(parameter).FirstOrDefault();
                }
                SetParamValue(value, param);
            }
        }


        /// <summary>
        /// SetParamValue
        /// </summary>
        /// <param name="value"></param>
        /// <param name="param"></param>
        public void SetParamValue(string value, Parameter param)
        {
            try
            {
                if (param != null)
                {
                    // String and ElementId parameters receive the text as given through
                    // Set(string).
                    if ((param.StorageType == StorageType.String) || (param.StorageType == StorageType.ElementId))
                    {
                        param.Set(value);
                    }
                    else if (param.StorageType == StorageType.Double)
                    {
                        // Feet-and-fractional-inch parameters are parsed as formatted imperial
                        // length text, so input like 10' 6" can be stored as 10.5 internal feet;
                        // if parsing fails, the parameter stays unchanged.
                        if (UnitTypeId.FeetFractionalInches == param.GetUnitTypeId())
                        {
                            Units unit = new Units(UnitSystem.Imperial);

                            if (UnitFormatUtils.TryParse(unit, SpecTypeId.Length, value, out double newValue))
                            {
                                param.Set(newValue);
                            }
                        }
                        else if (double.TryParse(value, out double parsedParamValue))
                        {
                            param.Set(parsedParamValue);
                        }
                    }
                    else if (param.StorageType == StorageType.Integer)
                    {
                        // Integer parameters accept only whole-number text; anything else leaves
                        // the value unchanged without error.
                        if (int.TryParse(value, out int parsedParamValue))
                        {
                            param.Set(parsedParamValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // No value is returned and failures are only logged, so callers cannot detect that
                // a write failed.
                LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 871", CommonDataObj.GetErrorLogDirectory());
            }
        }


        /// <summary>
        /// SortElementsBasedOnPoint
        /// </summary>
        /// <param name="lstElements"></param>
        /// <returns></returns>
        public IList<Element> SortElementsBasedOnXYZ(IList<Element> lstElements, SortingFilter sortingFilter)
        {
            // Elements are keyed by their sample point, so two elements must not yield equal keys
            // for the insertion to succeed.
            Dictionary<XYZ, Element> elementXY = new Dictionary<XYZ, Element>();
            IList<Element> xyz_SortedList = null;
            try
            {
                foreach (Element element in lstElements)
                {
                    if (element.Location != null)
                    {
                        // Point-based elements use their location point, and curve-based ones use
                        // the midpoint of the curve, since parameter 0.5 is normalized along its
                        // length.
                        XYZ p = (element.Location as LocationPoint)?.Point ?? (element.Location as LocationCurve).Curve.Evaluate(0.5, true);
                        // Elements without a location are left out of the sorted result, so the
                        // returned list can be shorter than the input.
                        elementXY.Add(p, element);
                    }
                }
                // If no element had a location, the input list is returned as is, in its original
                // order.
                if (elementXY.Count > 0)
                {
                    // Sorting uses only one coordinate; ties keep dictionary enumeration order,
                    // and a filter value other than the four handled leaves the result null.
                    if (sortingFilter == SortingFilter.XAscend)
                        xyz_SortedList = elementXY.OrderBy(c => c.Key.X).Select(c => c.Value).ToList();
                    else if (sortingFilter == SortingFilter.YAscend)
                        xyz_SortedList = elementXY.OrderBy(c => c.Key.Y).Select(c => c.Value).ToList();
                    else if (sortingFilter == SortingFilter.XDescend)
                        xyz_SortedList = elementXY.OrderByDescending(c => c.Key.X).Select(c => c.Value).ToList();
                    else if (sortingFilter == SortingFilter.YDescend)
                        xyz_SortedList = elementXY.OrderByDescending(c => c.Key.Y).Select(c => c.Value).ToList();
                }
                else
                    xyz_SortedList = lstElements;
            }
            catch (Exception ex)
            {
                // On an exception the method returns whatever xyz_SortedList held, which is null
                // unless sorting had already finished.
                LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 941", CommonDataObj.GetErrorLogDirectory());
            }
            return xyz_SortedList;
        }


        /// <summary>
        /// LoadConfig
        /// </summary>
        /// <returns></returns>
        public List<Structure> LoadConfig(string filePath)
        {
            // Deserializes a list of Structure from an XML file by reading the whole file into
            // memory first; file and format errors are not caught here and reach the caller.
            List<Structure> structures = new List<Structure>();
            XmlSerializer serializer = new XmlSerializer(structures.GetType());
            FileStream stm = new FileStream(filePath, FileMode.Open);
            byte[] b = new byte[stm.Length];
            stm.Read(b, 0, (int)stm.Length);
            stm.Close();
            MemoryStream stmRead = new MemoryStream(b);
            List<Structure> result = (List<Structure>)serializer.Deserialize(stmRead);
            stmRead.Close();
            return result;
        }


        /// <summary>
        /// method for linkdoc
        /// </summary>
        /// <param name="linDoc"></param>
        public void LinkModelmethod(Document linDoc, ProximityParameterMapperViewModel proximityParameterMapper, List<Tuple<string, int, List<string>>> dicElementColl)
        {
            #region Variables

            // Sources come from the linked document and destinations from the host; both are kept
            // on the singleton so later calls and updater code can reach them.
            linkDoc = linDoc;
            doc = DOT_Tool_Utils.CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document;

            int index = 0;
            Element eventElement = null;

            List<ExportStructure> exportStructures = new List<ExportStructure>();
            int count = 0;


            #endregion Variables

            // Replaces coll only when a built-in category matches the chosen source type; with no
            // match, coll keeps its previous contents.
            foreach (var category in ConstantData.GetAllBuiltInCategory())
            {
                if (proximityParameterMapper.SelectedSourceElementType == ConstantData.GetQualifiedCategoryName(category))
                    coll = new FilteredElementCollector(linkDoc).WhereElementIsNotElementType().OfCategory(category).ToList();
            }

            //SourceEle is grid
            if (proximityParameterMapper.SelectedSourceElementType == ConstantData.Grids && coll.Count != 0)
            {
                // Grid mode: every crossing of two linked grids defines a small search box, and
                // host elements of the destination category inside it get the two grid names
                // written into their mapped parameters.
                try
                {
                    // A fresh list per run, so the duplicate check in IsContainIntersectingGrids
                    // only sees pairs found in this run.
                    linkGridIntersections = new List<Tuple<IntersectionResult, List<string>, double>>();

                    //get intersecting grids and flatten it into pair<dict>
                    #region get_Flatten_IntersectingPair<dict>

                    index = 0;
                    // Each grid is compared with itself and every later grid, so each unordered
                    // pair is tried once; the last grid is never a base because every earlier one
                    // has already covered it. Every element of coll must be a Grid for Cast to
                    // succeed.
                    for (; index < (coll.Count - 1); index++)
                    {
                        Grid grid = coll[index] as Grid;
                        GridsIntersection(grid, (coll.Skip(index).Cast<Grid>()).ToList());
                    }

                    // The first linked grid is kept as the element used to register the grid
                    // addition updater after the transaction.
                    eventElement = coll[0];

                    #endregion get_Flatten_IntersectingPair<dict>

                    using (Transaction trans = new Transaction(doc, "GridCreate"))
                    {
                        trans.Start("DataCreation In LinkProereties");
                        FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
                        failOpt.SetFailuresPreprocessor(new FailurePreproccessor());
                        foreach (var gridIntersection in linkGridIntersections)
                        {
                            #region offset
                            XYZ offs1 = gridIntersection.Item1.XYZPoint;
                            XYZ offs2 = gridIntersection.Item1.XYZPoint;
                            // Box around the crossing: it grows by outline in X and Y and runs
                            // from the crossing's Z up to the lower grid top. Example: crossing
                            // (10,20,0), outline 2, top 30 gives (8,18,0) to (12,22,30).
                            XYZ basepoint = new XYZ(offs1.X - proximityParameterMapper.outline, offs1.Y - proximityParameterMapper.outline, offs1.Z);
                            XYZ endpoint = new XYZ(offs2.X + proximityParameterMapper.outline, offs2.Y + proximityParameterMapper.outline, gridIntersection.Item3);
                            // Label written to destinations is the two grid names joined with no
                            // separator, so grids "A" and "1" give "A1".
                            string intersection_unique = gridIntersection.Item2[0] + "" + gridIntersection.Item2[1];
                            #endregion

                            #region Boundingbox
                            BoundingBoxIntersectsFilter boundingBoxIntersectsFilter = null;
                            using (Autodesk.Revit.DB.Outline otl = new Outline(basepoint, endpoint))
                            {
                                boundingBoxIntersectsFilter = new BoundingBoxIntersectsFilter(otl);
                            }
                            #endregion Bounding box

                            IList<Element> destinationElements = null;

                            var sourceParam1 = proximityParameterMapper.SelectedCmbSrcParam1;
                            var sourceParam2 = proximityParameterMapper.SelectedCmbSrcParam2;
                            var sourceParam3 = proximityParameterMapper.SelectedCmbSrcParam3;
                            var sourceParam4 = proximityParameterMapper.SelectedCmbSrcParam4;
                            var sourceParam5 = proximityParameterMapper.SelectedCmbSrcParam5;
                            var sourceParam6 = proximityParameterMapper.SelectedCmbSrcParam6;
                            var sourceParam7 = proximityParameterMapper.SelectedCmbSrcParam7;
                            var sourceParam8 = proximityParameterMapper.SelectedCmbSrcParam8;


                            // Resolves the destination category by qualified name for each
                            // crossing; with no match FirstOrDefault returns the enum's default
                            // value.
                            var category = ConstantData.GetAllBuiltInCategory().Where(x => ConstantData.GetQualifiedCategoryName(x) == proximityParameterMapper.SelectedDestinationElementType).Select(x => x).FirstOrDefault();

                            // Destinations are host elements whose bounding boxes intersect the
                            // box; there is no containment test, so touching elements count too.
                            destinationElements = new FilteredElementCollector(doc)
                                  .WhereElementIsNotElementType()
                                  .OfCategory(category)
                                  .WherePasses(boundingBoxIntersectsFilter)
                                  .ToElements();

                            if (destinationElements != null)
                            {
                                foreach (Element element in destinationElements)
                                {
                                    proximityAdditionEventElement = element;

                                    var destinationElementType = doc.GetElement(element.GetTypeId());

                                    // Validation reads its parameter name and value from
                                    // auto_ProximityParameterMapper on the singleton, not from the
                                    // view model passed in, so that object must be set before a
                                    // validated run.
                                    if (proximityParameterMapper.Validation_Checkbox)
                                    {
                                        if (!IsValidationSuccess(element, destinationElementType, UICommonData.auto_ProximityParameterMapper.ValidationParam, UICommonData.auto_ProximityParameterMapper.ParamValue))
                                            continue;
                                    }


                                    // In grid mode the source parameter names only switch each
                                    // slot on or off; the value written to SelectedCmbDesParamN is
                                    // always the intersection label, never a source parameter
                                    // value.
                                    if (sourceParam1 != "None")
                                    {
                                        SetDestinationParamGrid(doc, sourceParam1, proximityParameterMapper.SelectedCmbDesParam1, element, destinationElementType, proximityParameterMapper, intersection_unique);
                                    }
                                    if (sourceParam2 != "None")
                                    {
                                        SetDestinationParamGrid(doc, sourceParam2, proximityParameterMapper.SelectedCmbDesParam2, element, destinationElementType, proximityParameterMapper, intersection_unique);
                                    }
                                    if (sourceParam3 != "None")
                                    {
                                        SetDestinationParamGrid(doc, sourceParam3, proximityParameterMapper.SelectedCmbDesParam3, element, destinationElementType, proximityParameterMapper, intersection_unique);
                                    }
                                    if (sourceParam4 != "None")
                                    {
                                        SetDestinationParamGrid(doc, sourceParam4, proximityParameterMapper.SelectedCmbDesParam4, element, destinationElementType, proximityParameterMapper, intersection_unique);
                                    }
                                    if (sourceParam5 != "None")
                                    {
                                        SetDestinationParamGrid(doc, sourceParam5, proximityParameterMapper.SelectedCmbDesParam5, element, destinationElementType, proximityParameterMapper, intersection_unique);
                                    }
                                    if (sourceParam6 != "None")
                                    {
                                        SetDestinationParamGrid(doc, sourceParam6, proximityParameterMapper.SelectedCmbDesParam6, element, destinationElementType, proximityParameterMapper, intersection_unique);
                                    }
                                    if (sourceParam7 != "None")
                                    {
                                        SetDestinationParamGrid(doc, sourceParam7, proximityParameterMapper.SelectedCmbDesParam7, element, destinationElementType, proximityParameterMapper, intersection_unique);
                                    }
                                    if (sourceParam8 != "None")
                                    {
                                        SetDestinationParamGrid(doc, sourceParam8, proximityParameterMapper.SelectedCmbDesParam8, element, destinationElementType, proximityParameterMapper, intersection_unique);
                                    }
                                }
                            }
                        }


                        // Options are applied just before Commit so the preprocessor handles
                        // failures from every write in this run.
                        failOpt.SetClearAfterRollback(true);
                        trans.SetFailureHandlingOptions(failOpt);

                        trans.Commit();
                    }

                }
                catch (Exception ex)
                {
                    LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 1222", CommonDataObj.GetErrorLogDirectory());
                }
            }
            else
            {
                // Non-grid mode: for each linked source element, host destinations are found by
                // bounding-box proximity (or, for sheets, views and project information, from the
                // linked view or document), its mapped parameter values are copied over, and a
                // record of every write is built for optional export.
                try
                {
                    using (Transaction trans = new Transaction(doc, "GridCreate"))
                    {

                        trans.Start("DataCreation In LinkProereties");
                        FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
                        failOpt.SetFailuresPreprocessor(new FailurePreproccessor());


                        // taking each element from collector

                        foreach (Element ele in coll)
                        {
                            #region Variables
                            // index counts destination elements for the current source element; it
                            // restarts at zero so source values are recorded only once per source
                            // element.
                            index = 0;
                            SourceEleTypeStruct sourceEleTypeStruct = new SourceEleTypeStruct();
                            List<DesEleTypeStruct> desEleTypeStructs = new List<DesEleTypeStruct>();

                            sourceEleTypeStruct.name = proximityParameterMapper.SelectedSourceElementType;
                            sourceEleTypeStruct.elementId = ele.Id.ToString();

                            List<ParamValue> sourceParam_Value = new List<ParamValue>();

                            Parameter sourceParam8 = null;
                            Parameter sourceParam1 = null;
                            Parameter sourceParam2 = null;
                            Parameter sourceParam3 = null;
                            Parameter sourceParam4 = null;
                            Parameter sourceParam5 = null;
                            Parameter sourceParam6 = null;
                            Parameter sourceParam7 = null;
                            Level level = null;
                            // The level comes from a "Level" parameter that has a value, falling
                            // back to the element's LevelId, and is resolved in the linked
                            // document.
                            IList<Parameter> parameters = ele.GetParameters("Level");

                            if (parameters != null && parameters.Any(x => x.HasValue))
                            {
                                var param = parameters.Where(x => x.HasValue).Select(x => x).FirstOrDefault();
                                level = linkDoc.GetElement(param.AsElementId()) as Level;

                            }
                            else
                            {
                                level = linkDoc.GetElement(ele.LevelId) as Level;

                            }

                            BoundingBoxXYZ boundingBoxXYZ = ele.get_BoundingBox(null);

                            XYZ basePoint = new XYZ();
                            XYZ endPoint = new XYZ();

                            IList<Element> linkDestinationElements = new List<Element>();
                            // Only family- and system-instance sources get a real search box; for
                            // other sources basePoint and endPoint stay at the origin, so the box
                            // collapses to that point.
                            if (ConstantData.GetFamilyInstanceCategory().Contains(proximityParameterMapper.SelectedSourceElementType) || ConstantData.GetSystemInstanceList().Contains(proximityParameterMapper.SelectedSourceElementType))
                            {
                                double minZ = 0;
                                double maxZ = 0;
                                // Z range clamped to the source element's level band through
                                // LevelInfo; X and Y simply grow by outline on each side of the
                                // element's bounding box.
                                GetZValue(boundingBoxXYZ.Min.Z, boundingBoxXYZ.Max.Z, level.Name, proximityParameterMapper.outline, out minZ, out maxZ);
                                basePoint = new XYZ(boundingBoxXYZ.Min.X - proximityParameterMapper.outline, boundingBoxXYZ.Min.Y - proximityParameterMapper.outline, minZ);
                                endPoint = new XYZ(boundingBoxXYZ.Max.X + proximityParameterMapper.outline, boundingBoxXYZ.Max.Y + proximityParameterMapper.outline, maxZ);
                            }
                            #endregion


                            #region View
                            // Plan-view source: gathers printable, non-template plan views from
                            // the host and, for each view whose two read parameters both have
                            // text, collects destination-category elements through that view id;
                            // each view overwrites linkDestinationElements, so the last qualifying
                            // view determines the list.
                            if (proximityParameterMapper.SelectedSourceElementType == SourceElementType.ViewPlans.ToString())
                            {
                                var viewCollector = new FilteredElementCollector(doc);
                                viewCollector.OfClass(typeof(ViewPlan));

                                var collection = viewCollector.Cast<ViewPlan>().ToList();

                                var viewlist = new List<View>();

                                foreach (var viewtype in collection)
                                {
                                    if (viewtype != null)
                                    {
                                        var action = viewtype;
                                        if (action != null)
                                        {
                                            if ((!action.IsTemplate && action.CanBePrinted) && action.ViewType != ViewType.ProjectBrowser)
                                            {
                                                viewlist.Add(action);
                                            }
                                        }

                                    }
                                }
                                foreach (var vi in viewlist)
                                {
                                    var viewname = vi.GetParameters("View Name").FirstOrDefault();
                                    var detaillevel = vi.GetParameters("").FirstOrDefault();

                                    if (viewname != null && detaillevel != null)
                                    {
                                        string name = viewname.AsString();
                                        string detailName = detaillevel.AsString();

                                        if (detailName != null && name != null)
                                        {
                                            var category = ConstantData.GetAllBuiltInCategory().Where(x => ConstantData.GetQualifiedCategoryName(x) == proximityParameterMapper.SelectedDestinationElementType).Select(x => x).FirstOrDefault();
                                            linkDestinationElements = new FilteredElementCollector(linkDoc, vi.Id)
                                               .WhereElementIsNotElementType()
                                               .OfCategory(category)
                                               .ToList();
                                        }

                                    }
                                }
                            }
                            #endregion

                            #region View
                            // View source: builds the printable, non-template view list while
                            // walking coll and, after each addition, re-collects destination
                            // elements for every view so far, so the list finally holds elements
                            // of the last qualifying view.
                            if (proximityParameterMapper.SelectedSourceElementType == ConstantData.Views)
                            {
                                var viewlist = new List<View>();

                                foreach (var view in coll)
                                {
                                    var vii = view as View;
                                    if (vii != null)
                                    {
                                        var action = vii;
                                        if (action != null)
                                        {
                                            if ((!action.IsTemplate && action.CanBePrinted) && action.ViewType != ViewType.ProjectBrowser)
                                            {
                                                viewlist.Add(action);
                                            }
                                        }
                                    }
                                    foreach (var vi in viewlist)
                                    {
                                        var category = ConstantData.GetAllBuiltInCategory().Where(x => ConstantData.GetQualifiedCategoryName(x) == proximityParameterMapper.SelectedDestinationElementType).Select(x => x).FirstOrDefault();
                                        linkDestinationElements = new FilteredElementCollector(linkDoc, vi.Id)
                                           .WhereElementIsNotElementType()
                                           .OfCategory(category)
                                           .ToList();

                                    }

                                }
                            }
                            #endregion

                            #region Project Information
                            // Project-information source: all non-type elements of the destination
                            // category in the linked document become candidates, with no position
                            // filter.
                            if (proximityParameterMapper.SelectedSourceElementType == ConstantData.ProjectInformation)
                            {
                                var category = ConstantData.GetAllBuiltInCategory().Where(x => ConstantData.GetQualifiedCategoryName(x) == proximityParameterMapper.SelectedDestinationElementType).Select(x => x).FirstOrDefault();
                                linkDestinationElements = new FilteredElementCollector(linkDoc)
                                   .WhereElementIsNotElementType()
                                   .OfCategory(category)
                                   .ToList();
                            }
                            #endregion

                            #region SourceParameters
                            #region SourceParam1

                            // Source parameters are read only from the source instance, with no
                            // type fallback; a slot set to "None" or a missing parameter leaves it
                            // null and skips that slot for every destination.
                            if (proximityParameterMapper.SelectedCmbSrcParam1 != "None")
                                sourceParam1 = ele.GetParameters(proximityParameterMapper.SelectedCmbSrcParam1).FirstOrDefault();
                            #endregion

                            #region SourceParam2

                            if (proximityParameterMapper.SelectedCmbSrcParam2 != "None")
                                sourceParam2 = ele.GetParameters(proximityParameterMapper.SelectedCmbSrcParam2).FirstOrDefault();
                            #endregion

                            #region SourceParam3

                            if (proximityParameterMapper.SelectedCmbSrcParam3 != "None")
                                sourceParam3 = ele.GetParameters(proximityParameterMapper.SelectedCmbSrcParam3).FirstOrDefault();
                            #endregion

                            #region SourceParam4

                            if (proximityParameterMapper.SelectedCmbSrcParam4 != "None")
                                sourceParam4 = ele.GetParameters(proximityParameterMapper.SelectedCmbSrcParam4).FirstOrDefault();
                            #endregion
                            #region SourceParam5

                            if (proximityParameterMapper.SelectedCmbSrcParam5 != "None")
                                sourceParam5 = ele.GetParameters(proximityParameterMapper.SelectedCmbSrcParam5).FirstOrDefault();
                            #endregion

                            #region SourceParam6

                            if (proximityParameterMapper.SelectedCmbSrcParam6 != "None")
                                sourceParam6 = ele.GetParameters(proximityParameterMapper.SelectedCmbSrcParam6).FirstOrDefault();
                            #endregion

                            #region SourceParam7

                            if (proximityParameterMapper.SelectedCmbSrcParam7 != "None")
                                sourceParam7 = ele.GetParameters(proximityParameterMapper.SelectedCmbSrcParam7).FirstOrDefault();
                            #endregion

                            #region SourceParam8

                            if (proximityParameterMapper.SelectedCmbSrcParam8 != "None")
                                sourceParam8 = ele.GetParameters(proximityParameterMapper.SelectedCmbSrcParam8).FirstOrDefault();
                            #endregion
                            #endregion

                            #region outline

                            // The search box from the instance branch becomes a bounding-box
                            // filter; for other sources it is the degenerate box at the origin.
                            BoundingBoxIntersectsFilter boundingBoxIntersectsFilter = null;
                            using (Autodesk.Revit.DB.Outline otl = new Outline(basePoint, endPoint))
                            {
                                boundingBoxIntersectsFilter = new BoundingBoxIntersectsFilter(otl);
                            }

                            #endregion
                            IList<Element> destinationElements = null;


                            var category1 = ConstantData.GetAllBuiltInCategory().Where(x => ConstantData.GetQualifiedCategoryName(x) == proximityParameterMapper.SelectedDestinationElementType).Select(x => x).FirstOrDefault();

                            destinationElements = new FilteredElementCollector(doc)
                                  .WhereElementIsNotElementType()
                                  .OfCategory(category1)
                                  .WherePasses(boundingBoxIntersectsFilter)
                                  .ToElements();

                            // Sheet, view and project-information sources discard the host
                            // proximity result and use the linked elements found above instead.
                            if (proximityParameterMapper.SelectedSourceElementType == ConstantData.Sheets || proximityParameterMapper.SelectedSourceElementType == ConstantData.Views || proximityParameterMapper.SelectedSourceElementType == ConstantData.ProjectInformation)
                            {
                                destinationElements = linkDestinationElements;
                            }

                            // Count of destination elements for the chosen type taken from the
                            // caller's table, or 0 when absent; it is only passed to the export.
                            count = dicElementColl.Where(x => x.Item1 == proximityParameterMapper.SelectedDestinationElementType).Select(x => x.Item2).FirstOrDefault();

                            if (destinationElements != null)
                            {
                                foreach (Element element in destinationElements)
                                {
                                    // Updated for each destination, so after the run it holds the
                                    // last element visited, which becomes the updater trigger
                                    // element.
                                    proximityAdditionEventElement = element;
                                    DesEleTypeStruct desEleTypeStruct = new DesEleTypeStruct();
                                    List<ParamValue> desParam_Value = new List<ParamValue>();

                                    var destinationElementType = doc.GetElement(element.GetTypeId());

                                    desEleTypeStruct.name = proximityParameterMapper.SelectedDestinationElementType;
                                    desEleTypeStruct.elementId = element.Id.ToString();

                                    if (proximityParameterMapper.Validation_Checkbox)
                                    {
                                        // Destinations failing validation are skipped with no
                                        // export record, and index does not advance for them.
                                        if (!IsValidationSuccess(element, destinationElementType, UICommonData.auto_ProximityParameterMapper.ValidationParam, UICommonData.auto_ProximityParameterMapper.ParamValue))
                                            continue;
                                    }

                                    // Each non-null source slot is copied to its paired
                                    // destination parameter name; the static overload also adds
                                    // the written value to the export lists.
                                    if (sourceParam1 != null)
                                    {
                                        SetDestinaionParam(sourceParam1, proximityParameterMapper.SelectedCmbDesParam1, element, destinationElementType, proximityParameterMapper, sourceParam_Value, desParam_Value, index);
                                    }
                                    if (sourceParam2 != null)
                                    {
                                        SetDestinaionParam(sourceParam2, proximityParameterMapper.SelectedCmbDesParam2, element, destinationElementType, proximityParameterMapper, sourceParam_Value, desParam_Value, index);
                                    }
                                    if (sourceParam3 != null)
                                    {
                                        SetDestinaionParam(sourceParam3, proximityParameterMapper.SelectedCmbDesParam3, element, destinationElementType, proximityParameterMapper, sourceParam_Value, desParam_Value, index);
                                    }
                                    if (sourceParam4 != null)
                                    {
                                        SetDestinaionParam(sourceParam4, proximityParameterMapper.SelectedCmbDesParam4, element, destinationElementType, proximityParameterMapper, sourceParam_Value, desParam_Value, index);
                                    }
                                    if (sourceParam5 != null)
                                    {
                                        SetDestinaionParam(sourceParam5, proximityParameterMapper.SelectedCmbDesParam5, element, destinationElementType, proximityParameterMapper, sourceParam_Value, desParam_Value, index);
                                    }
                                    if (sourceParam6 != null)
                                    {
                                        SetDestinaionParam(sourceParam6, proximityParameterMapper.SelectedCmbDesParam6, element, destinationElementType, proximityParameterMapper, sourceParam_Value, desParam_Value, index);
                                    }
                                    if (sourceParam7 != null)
                                    {
                                        SetDestinaionParam(sourceParam7, proximityParameterMapper.SelectedCmbDesParam7, element, destinationElementType, proximityParameterMapper, sourceParam_Value, desParam_Value, index);
                                    }
                                    if (sourceParam8 != null)
                                    {
                                        SetDestinaionParam(sourceParam8, proximityParameterMapper.SelectedCmbDesParam8, element, destinationElementType, proximityParameterMapper, sourceParam_Value, desParam_Value, index);
                                    }

                                    // Each destination gets its own record of the parameter names
                                    // and the values actually written, with empty strings for
                                    // failed conversions.
                                    desEleTypeStruct.desParamValue = desParam_Value;
                                    desEleTypeStructs.Add(desEleTypeStruct);
                                    index++;
                                }
                            }

                            // Source values were collected only while index was 0, so they come
                            // from the first validated destination; with no destination the list
                            // stays empty.
                            sourceEleTypeStruct.sourceParamValue = sourceParam_Value;
                            exportStructures.Add(new ExportStructure { sourceEleTypeStruct = sourceEleTypeStruct, destEleTypeStruct = desEleTypeStructs });


                        }

                        // Export runs inside the open transaction after all source elements are
                        // processed, using the number of source elements and the table count as
                        // totals.
                        if (proximityParameterMapper.ExportCheckbox_Checked == true)
                        {
                            ProximityExport.ProximityParameterMapperExport(exportStructures, proximityParameterMapper.SelectedSourceElementType, proximityParameterMapper.SelectedDestinationElementType, coll.Count.ToString(), count.ToString(), proximityParameterMapper.ExportSrcTxt);
                        }
                        // Failures raised by any of the writes are handled by the preprocessor
                        // when the transaction commits.
                        failOpt.SetClearAfterRollback(true);
                        trans.SetFailureHandlingOptions(failOpt);

                        trans.Commit();
                    }
                }
                catch (Exception ex)
                {
                    LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 1710", CommonDataObj.GetErrorLogDirectory());
                }
            }


            #region registerUpdater
            // Runs after the transaction whatever happened inside it, registering addition
            // updaters so later-added elements can be mapped automatically.
            if (proximityParameterMapper.AutoChkbxChecked)
            {
                if (proximityParameterMapper.SelectedSourceElementType == ConstantData.Grids)
                {
                    // Grid mode registers the first linked grid for grid additions and publishes
                    // the run's intersections and grid list on the singleton for the updater to
                    // reuse.
                    registerUpdaterEvent.RegisterAdditionEvent(eventElement, BuiltInCategory.OST_Grids);

                    // Reference assignment: intersectgrids and linkGridIntersections now share one
                    // list, so later appends through either are seen by both.
                    UICommonData.intersectgrids = this.linkGridIntersections;
                    UICommonData.gridColl = coll.Cast<Grid>().ToList();
                }

                if (proximityParameterMapper.AutoChkbxChecked)
                {

                    foreach (var category in ConstantData.GetAllBuiltInCategory())
                    {

                        if (ConstantData.GetQualifiedCategoryName(category) == proximityParameterMapper.SelectedDestinationElementType)
                        {
                            // Registers the destination category using the last destination
                            // visited in the run, which can be null if no destination was ever
                            // reached.
                            registerUpdaterEvent.RegisterAdditionEvent(proximityAdditionEventElement, category);
                        }
                    }
                }
            }

            #endregion registerUpdater
        }

        /// <summary>
        /// calculate z coordinates as refernce to level
        /// </summary>
        /// <param name="minZ"></param>
        /// <param name="maxZ"></param>
        /// <param name="level"></param>
        /// <param name="outline"></param>
        /// <param name="MinZ"></param>
        /// <param name="MaxZ"></param>
        public void GetZValue(double minZ, double maxZ, string level, double outline, out double MinZ, out double MaxZ)
        {
            // Both outputs stay 0 when the level name is not found in LevelInfo, which yields a
            // box starting at Z 0.
            MinZ = 0;
            MaxZ = 0;

            try
            {
                foreach (var lev in LevelInfo)
                {
                    if (level == lev.Item1)
                    {
                        // Pads by outline but never below the level's lower bound or up to its
                        // upper bound. Example: band 10 to 20, minZ 12, maxZ 18, outline 3 gives 9
                        // → 10 and 21 → 19.9.
                        double bMinZ = minZ - outline;
                        if (bMinZ < lev.Item2)
                        {
                            MinZ = lev.Item2;
                        }
                        else
                            MinZ = bMinZ;

                        double bMaxZ = maxZ + outline;
                        if (bMaxZ >= lev.Item3)
                        {
                            // The 0.1 margin keeps the box just under the upper bound, so elements
                            // starting exactly at that height are not picked up.
                            MaxZ = lev.Item3 - 0.1;
                        }
                        else
                            MaxZ = bMaxZ;
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 1340", CommonDataObj.GetErrorLogDirectory());
            }
        }

        /// <summary>
        /// GridsIntersection
        /// </summary>
        /// <param name="baseGrid"></param>
        /// <param name="againstGrids"></param>    
        public void GridsIntersection(Grid baseGrid, List<Grid> againstGrids)
        {
            // Same pairing logic as GridIntersection but fills linkGridIntersections, the list
            // LinkModelmethod iterates, and returns nothing; linkGridIntersections must be created
            // before the first call.
            Curve baseCurve = baseGrid.Curve;
            try
            {
                foreach (var againstGrid in againstGrids)
                {
                    List<string> gridnames = new List<string>();
                    Curve gridCurve = againstGrid.Curve;
                    IntersectionResultArray results;

                    SetComparisonResult intersectResult = baseCurve.Intersect(gridCurve, out results);
                    if (intersectResult == SetComparisonResult.Overlap)
                    {
                        foreach (IntersectionResult iResult in results)
                        {
                            // One names list serves every point of this pair, so after the first
                            // point is stored the duplicate check rejects the rest.
                            gridnames.Add(baseGrid.Name);
                            gridnames.Add(againstGrid.Name);

                            Outline baseOutline = baseGrid.GetExtents();
                            Outline gridOutline = againstGrid.GetExtents();
                            double max = 0;
                            if (baseOutline.MaximumPoint.Z <= gridOutline.MaximumPoint.Z)
                                max = baseOutline.MaximumPoint.Z;
                            else
                                max = gridOutline.MaximumPoint.Z;
                            // Skips pairs already recorded in either order, so crossing A-1 is
                            // stored once even when found from both grids.
                            if (IsContainIntersectingGrids(gridnames) == false)
                            {
                                linkGridIntersections.Add(Tuple.Create(iResult, gridnames, max));

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 1396", CommonDataObj.GetErrorLogDirectory());
            }
        }

        /// <summary>
        /// set destination param
        /// </summary>
        /// <param name="linkParam"></param>
        /// <param name="destinatonParamName"></param>
        /// <param name="destionationElement"></param>
        /// <param name="typeElement"></param>
        public static void SetDestinaionParam(Parameter linkParam, string destinatonParamName, Element destionationElement, Element typeElement, ProximityParameterMapperViewModel proximityParameterMapper, List<ParamValue> sourceParam_Value, List<ParamValue> desParam_Value, int i)
        {
            // Static overload for the export path: writes the converted value and records it for
            // the source on the first destination (i == 0) and for the destination every time.
            string DestinationValue = string.Empty;
            try
            {
                //Set DestinationParam1
                var param = destionationElement.GetParameters(destinatonParamName).FirstOrDefault();
                if (param == null)
                {
                    // No null check on typeElement here; if the instance lacks the parameter and
                    // there is no type, the exception is logged and neither list gets an entry.
                    param = typeElement.GetParameters(destinatonParamName).FirstOrDefault();
                }
                // The value recorded is the converted value actually written, or empty on failure,
                // so the export shows what reached the destination rather than the raw source
                // text.
                DestinationValue = UICommonData.SetParamValue(linkParam, param);

                if (i == 0)
                {
                    // The source record uses the source parameter's definition name with the
                    // written value; only the first destination adds it, so repeated destinations
                    // do not duplicate it.
                    sourceParam_Value.Add(new ParamValue { parameter = linkParam.Definition.Name, value = DestinationValue });
                }
                desParam_Value.Add(new ParamValue { parameter = destinatonParamName, value = DestinationValue });
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 1461", CommonDataObj.GetErrorLogDirectory());
            }
        }

        /// <summary>
        /// set destination param
        /// </summary>
        /// <param name="destionationElement"></param>
        /// <param name="destinationParamName"></param>
        /// <param name="srcParamvalueGrid"></param>
        public void SetDestinationParamGrid(Document doc, string linkParam, string destinationParamName, Element destionationElement, Element typeElement, ProximityParameterMapperViewModel proximityParameterMapper, string srcParamvalueGrid)
        {
            // Grid label writer: finds the destination on the instance, then on the type, and
            // writes the label only when found.
            try
            {
                //Set DestinationParam1
                var param = destionationElement.GetParameters(destinationParamName).FirstOrDefault();
                if (param == null)
                {
                    param = typeElement.GetParameters(destinationParamName).FirstOrDefault();
                }
                if (param != null)
                {
                    setParamValueGrid(doc, srcParamvalueGrid, param);
                }
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 1499", CommonDataObj.GetErrorLogDirectory());
            }
        }


        /// <summary>
        /// SetParamValue
        /// </summary>
        /// <param name="srcParamValue"></param>
        /// <param name="param"></param>
        public string setParamValueGrid(Document doc, string srcParamValue, Parameter param)
        {
            String newValue = string.Empty;
            try
            {
                if (param != null)
                {
                    // Writes the text through Set(string) whatever the parameter's storage type,
                    // and reports it as the new value whenever Set does not throw, without
                    // checking Set's result.
                    param.Set(srcParamValue);

                    newValue = srcParamValue;
                }
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, "UI_Common_Line 1533", CommonDataObj.GetErrorLogDirectory());
            }
            return newValue;
        }

        /// <summary>
        /// ShowErrorMessage
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        public void ShowErrorMessage(string message, string title)
        {
            // Builds a modal OK-only dialog: a MainWindow hosts a MessageBoxViewModel through
            // MainWindowViewModel, and ShowDialog blocks the caller until it closes.
            var messageBox = new MainWindow(DOT_PushButton.None);
            MainWindowViewModel mainWindowViewModel = new MainWindowViewModel();
            mainWindowViewModel.Title = title;
            MessageBoxViewModel messageBoxViewModel = new MessageBoxViewModel(mainWindowViewModel, messageBox, message, MessageBoxType.Ok, null, mainWindowViewModel.Title);
            mainWindowViewModel.CurrentViewModel = messageBoxViewModel;
            messageBox.DataContext = mainWindowViewModel;
            messageBox.ShowDialog();
        }
        #endregion
    }
}

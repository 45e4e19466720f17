/*
 * Places family instances in a Revit document in one of two ways, chosen in Execute by
 * radio-button state on the view model. In the click-and-go path it finds a family symbol by
 * family and type name, activates it and hands it to Revit's interactive placement prompt. In the
 * door path the user picks a wall-hosted family instance in a linked model. Four points are
 * derived around that instance's box and each is pushed outward along a diagonal. At each pushed
 * point that still lies in the wall's box, a configured family type is placed on the wall's
 * interior face. Methods share the doc, linkDoc and familyfound fields and the view model, so
 * Execute must set doc before anything else runs; tolerance helpers for point comparison close the
 * file.
 */
namespace GalriDor.Externalevent
{
    using Autodesk.Revit.Attributes;
    using GalriDor.ViewModel;
    using GalriDor.Common;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using DOT_Tool_Utils;
    using EvtaRia;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Autodesk.Revit.UI.Selection;
    using System.Linq;

    /// <summary>
    /// Manual transaction mode means every document change here happens inside transactions the
    /// handler opens itself, one at a time, on the active document.
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    public class EventHandlerWithFamily : ExternalEvent_FamilyConfiguratorHelper<GalriDor.ViewModel.FamilyConfiguratorHelperViewModel>
    {
        public EventHandlerWithFamily()
        {
        }

        /// <summary>
        /// Runs when the external event is raised. The click-and-go radio is tested first, so if
        /// both radios report checked only the prompt path runs; if neither is checked nothing
        /// happens. Radio state is read from _familyConfiguratorViewModel, while the prompt path
        /// receives the passed-in view model for its family and type names.
        /// </summary>
        public override void Execute(UIApplication uiApp, FamilyConfiguratorHelperViewModel familyConfiguratorHelperViewModel)
        {
            // Re-read on every run so that all later transactions and element lookups target
            // whichever document is active at that moment.
            doc = CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document;

            if (this._familyConfiguratorViewModel.ClickandGoRadiobtn_Checked == true)
            {
                FamilysymbolPrompt(familyConfiguratorHelperViewModel);
            }
            else if (this._familyConfiguratorViewModel.DoorRadiobtn_Checked == true)
            {
                PlacedHostTypeElements();
            }
        }

        /// <summary>
        /// Door path. It picks a linked element and resolves its wall host. It reads the element's
        /// facing to choose how corner points are built and which reference direction to use, then
        /// hands the points to PlaceElements, which places the instances.
        /// </summary>
        public void PlacedHostTypeElements()
        {
            UIApplication uiapp = CommonData.CommonDataObj.uiApp;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;

            // The pick only accepts elements inside a linked model; the returned reference carries
            // both the link instance id in the host document and the element id inside the link.
            // The pick sits outside the try block, so an exception from it, such as a cancelled
            // pick, is not logged here.
            Reference selRef = CommonData.CommonDataObj.uiApp.ActiveUIDocument.Selection.PickObject(ObjectType.LinkedElement);
            RevitLinkInstance rvtLinkIns = this.doc.GetElement(selRef.ElementId) as RevitLinkInstance;
            // Stored in the linkDoc field; the wall's level id is later resolved against this
            // document.
            linkDoc = rvtLinkIns.GetLinkDocument();

            Element linkEle = linkDoc.GetElement(selRef.LinkedElementId);

            FamilyInstance familyInstance = linkEle as FamilyInstance;
            // The null-conditional makes any non-family-instance pick, or an instance whose host
            // is not a wall, return silently with nothing placed.
            Wall wallhost = familyInstance?.Host as Wall;
            if (wallhost == null)
                return;
            // The wall's model box is in the link's own coordinates, the same system as the corner
            // points built later, so PlaceElements can test containment before any link transform
            // is applied.
            BoundingBoxXYZ buildbb = wallhost.get_BoundingBox(null);
            XYZ buildpointMin = new XYZ(buildbb.Min.X, buildbb.Min.Y, buildbb.Min.Z);
            XYZ buildpointMax = new XYZ(buildbb.Max.X, buildbb.Max.Y, buildbb.Max.Z);
            Outline walloutline = new Outline(buildpointMin, buildpointMax);
            // Host-document level chosen by matching its name to the linked wall's level name;
            // FirstOrDefault yields null when the host has no level of that name, and its Id is
            // read later during placement.
            Level level = new FilteredElementCollector(this.doc).OfClass(typeof(Level)).Cast<Level>().FirstOrDefault(l => l.Name == linkDoc.GetElement(wallhost.LevelId).Name);

            try
            {
                // Each axis-aligned facing gets its own corner recipe. Facings along ±X use
                // reference direction Y, facings along ±Y use X, and any other facing uses corners
                // from tessellated geometry with direction Y.
                if (Orientation.UnitX == GetOrientation(familyInstance))
                {
                    using (Transaction linkTransaction = new Transaction(doc, "Get Corner Points 01"))
                    {
                        // Committed before PlaceElements runs, because placement opens its own
                        // transactions on the same document and Revit refuses to start one while
                        // another is still open.
                        linkTransaction.Start();
                        Dictionary<string, XYZ> cornerPoints;
                        GetCornerPoints(familyInstance, linkEle, Orientation.UnitX, out cornerPoints);
                        linkTransaction.Commit();
                        // Passed through the link transform as the reference direction of every
                        // instance placed on the face.
                        XYZ refDir = new XYZ(0, 1, 0);
                        PlaceElements(cornerPoints, refDir, wallhost, rvtLinkIns, level, walloutline);
                    }
                }
                else if (Orientation.UnitXNegate == GetOrientation(familyInstance))
                {
                    using (Transaction linkTransaction = new Transaction(doc, "Get Corner Points 01"))
                    {
                        linkTransaction.Start();
                        Dictionary<string, XYZ> cornerPoints;
                        GetCornerPoints(familyInstance, linkEle, Orientation.UnitXNegate, out cornerPoints);
                        linkTransaction.Commit();
                        XYZ refDir = new XYZ(0, 1, 0);
                        PlaceElements(cornerPoints, refDir, wallhost, rvtLinkIns, level, walloutline);
                    }
                }
                else if (Orientation.UnitY == GetOrientation(familyInstance))
                {
                    using (Transaction linkTransaction = new Transaction(doc, "Get Corner Points 02"))
                    {
                        linkTransaction.Start();
                        Dictionary<string, XYZ> cornerPoints;
                        GetCornerPoints(familyInstance, linkEle, Orientation.UnitY, out cornerPoints);
                        linkTransaction.Commit();
                        // Facing along Y means the face runs along X, so X is the reference
                        // direction here.
                        XYZ refDir = new XYZ(1, 0, 0);
                        PlaceElements(cornerPoints, refDir, wallhost, rvtLinkIns, level, walloutline);
                    }
                }
                else if (Orientation.UnitYNegate == GetOrientation(familyInstance))
                {
                    using (Transaction linkTransaction = new Transaction(doc, "Get Corner Points 01"))
                    {
                        linkTransaction.Start();
                        Dictionary<string, XYZ> cornerPoints;
                        GetCornerPoints(familyInstance, linkEle, Orientation.UnitYNegate, out cornerPoints);
                        linkTransaction.Commit();
                        XYZ refDir = new XYZ(1, 0, 0);
                        PlaceElements(cornerPoints, refDir, wallhost, rvtLinkIns, level, walloutline);
                    }
                }
                else if (Orientation.NonUnit == GetOrientation(familyInstance))
                {
                    // A rotated facing, for example (0.7071, 0.7071, 0), lands here because
                    // GetOrientation matches only the four axis directions within tolerance.
                    using (Transaction linkTransaction = new Transaction(doc, "Get Corner Points 01"))
                    {
                        linkTransaction.Start();
                        Dictionary<string, XYZ> cornerPoints;
                        GetPointsNonUnit(familyInstance, linkEle, rvtLinkIns, out cornerPoints);
                        linkTransaction.Commit();
                        XYZ refDir = new XYZ(0, 1, 0);
                        PlaceElements(cornerPoints, refDir, wallhost, rvtLinkIns, level, walloutline);
                    }
                }


            }
            catch (Exception exception)
            {
                // LogWriter may be null, in which case the exception is swallowed without any
                // record; the same pattern is used in every catch below.
                LogWriter_Error.LogWriter?.Invoke(exception, "MethodName", CommonData.CommonDataObj.GetErrorLogDirectory());
            }

        }

        /// <summary>
        /// Familysymbols the prompt.
        /// </summary>
        public void FamilysymbolPrompt(FamilyConfiguratorHelperViewModel familyConfiguratorHelperViewModel)
        {
            // The selected host element type decides which family-name-to-symbols dictionary is
            // searched; a symbol matches when both family key and type name are equal, and because
            // the loops never break, the last match found wins.
            try
            {
                // Cleared first so a symbol from a previous run is never reused. If nothing
                // matches it stays null, the IsActive read throws, and the catch logs it, so no
                // prompt appears.
                familyConfiguratorHelperViewModel.familyfound = null;


                if (this._familyConfiguratorViewModel.SelectedHostModelElementType == ConstantData.SecurityDevice)
                {
                    foreach (KeyValuePair<string, List<FamilySymbol>> family in this._familyConfiguratorViewModel.FamilyTypeSecurityDevice)
                    {
                        string famName = family.Key;
                        if (famName == familyConfiguratorHelperViewModel.familyName)
                        {
                            List<FamilySymbol> familySymbols = family.Value;
                            foreach (FamilySymbol f in familySymbols)
                            {
                                string name = f.Name;
                                if (name == familyConfiguratorHelperViewModel.typeName)
                                {
                                    familyConfiguratorHelperViewModel.familyfound = f;
                                }
                            }
                        }
                    }
                }
                else if (this._familyConfiguratorViewModel.SelectedHostModelElementType == ConstantData.ElectricalFixture)
                {
                    foreach (KeyValuePair<string, List<FamilySymbol>> family in this._familyConfiguratorViewModel.FamilyTypeElectricalFixture)
                    {
                        string famName = family.Key;
                        if (famName == familyConfiguratorHelperViewModel.familyName)
                        {
                            List<FamilySymbol> familySymbols = family.Value;
                            foreach (FamilySymbol f in familySymbols)
                            {
                                string name = f.Name;
                                if (name == familyConfiguratorHelperViewModel.typeName)
                                {
                                    familyConfiguratorHelperViewModel.familyfound = f;
                                }
                            }
                        }
                    }

                }

                else if (this._familyConfiguratorViewModel.SelectedHostModelElementType == ConstantData.ElectricalEquipment)
                {
                    foreach (KeyValuePair<string, List<FamilySymbol>> family in this._familyConfiguratorViewModel.FamilyTypeElectricalEquipment)
                    {
                        string famName = family.Key;
                        if (famName == familyConfiguratorHelperViewModel.familyName)
                        {
                            List<FamilySymbol> familySymbols = family.Value;
                            foreach (FamilySymbol f in familySymbols)
                            {
                                string name = f.Name;
                                if (name == familyConfiguratorHelperViewModel.typeName)
                                {
                                    familyConfiguratorHelperViewModel.familyfound = f;
                                }
                            }
                        }
                    }




                }

                // Activating a symbol changes the document, so it needs its own committed
                // transaction before the interactive prompt starts.
                using (Transaction transaction = new Transaction(CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document, "Activate_FamilyViewModel"))
                {
                    transaction.Start();

                    if (!familyConfiguratorHelperViewModel.familyfound.IsActive)
                        familyConfiguratorHelperViewModel.familyfound.Activate();

                    transaction.Commit();
                }

                // Hands control to Revit's placement UI, which must run with no transaction open.
                // Ending placement with Escape raises an exception that the catch below logs.
                CommonData.CommonDataObj.uiApp.ActiveUIDocument.PromptForFamilyInstancePlacement(familyConfiguratorHelperViewModel.familyfound);
                
            }

            catch (Exception exception)
            {
                LogWriter_Error.LogWriter?.Invoke(exception, "MethodName", CommonData.CommonDataObj.GetErrorLogDirectory());
            }
        }


        /// <summary>
        /// Places one face-hosted instance and returns its id, or InvalidElementId if any step
        /// throws. The name string is split at its first dash: "Box - 4x4" gives IndexOf 4, family
        /// "Box" after trimming, and type from index 6, "4x4". A string with no dash makes
        /// Substring throw, which is caught.
        /// </summary>
        public ElementId PlaceFamilyInstance(string familyAndTypeName, XYZ location, Reference reference, XYZ faceOrientation, ElementId levelId)
        {
           var id = ElementId.InvalidElementId;
            try
            {
                string familyName = familyAndTypeName.Substring(0, familyAndTypeName.IndexOf("-"));
                familyName = familyName.Trim();
                // The +2 skips the dash and the one character after it, and Trim then removes any
                // remaining padding.
                string typeName = familyAndTypeName.Substring((familyAndTypeName.IndexOf("-") + 2));
                typeName = typeName.Trim();

                // Sets the familyfound field that NewFamilyInstance reads below.
                ActivateFamilySymbol(familyName, typeName);

                using (Transaction equipmentTransaction = new Transaction(doc, "PlaceEquipment"))
                {
                    equipmentTransaction.Start();
                    var failureHandlingOptions = equipmentTransaction.GetFailureHandlingOptions();                    
                    // The failure preprocessor and clear-after-rollback flag are set on the
                    // options copy and applied to the transaction before Commit, so they govern
                    // how failures are handled at that commit.
                    failureHandlingOptions = failureHandlingOptions.SetFailuresPreprocessor(new Common.FailurePreprocessor.FailurePreproccessor());
                    // This overload hosts the instance on the referenced face: location is a point
                    // on that face and faceOrientation is the reference direction in the face's
                    // plane.
                    FamilyInstance familyEquipment = doc.Create.NewFamilyInstance(reference, location, faceOrientation, familyfound);
                     failureHandlingOptions = failureHandlingOptions.SetClearAfterRollback(true);
                    equipmentTransaction.SetFailureHandlingOptions(failureHandlingOptions);
                    id = familyEquipment.Id;
                    equipmentTransaction.Commit();

                    // The same Transaction object is started again for a second, separate commit,
                    // so the level change is its own undo step after creation.
                    equipmentTransaction.Start();
                    // Only set when the instance exposes this parameter and it is writable;
                    // otherwise the instance keeps whatever level Revit assigned.
                    Parameter offset = familyEquipment.get_Parameter(BuiltInParameter.SCHEDULE_LEVEL_PARAM);
                    if (offset != null && !offset.IsReadOnly)
                    {
                        offset.Set(levelId);
                    }

                    equipmentTransaction.Commit();
                }
            }
            catch (Exception exception)
            {
                LogWriter_Error.LogWriter?.Invoke(exception, "MethodName", CommonData.CommonDataObj.GetErrorLogDirectory());
            }

            return id;
        }




        /// <summary>
        /// Same lookup as FamilysymbolPrompt, but driven by explicit names and writing the
        /// familyfound field rather than the view model, followed by activation in its own
        /// transaction.
        /// </summary>
        public void ActivateFamilySymbol(string familyName, string typeName)
        {
            try
            {
                familyfound = null;
                if (this._familyConfiguratorViewModel.SelectedHostModelElementType == ConstantData.SecurityDevice)
                {
                    foreach (KeyValuePair<string, List<FamilySymbol>> family in this._familyConfiguratorViewModel.FamilyTypeSecurityDevice)
                    {
                        string famName = family.Key;
                        if (famName == familyName)
                        {
                            List<FamilySymbol> familySymbols = family.Value;
                            foreach (FamilySymbol f in familySymbols)
                            {
                                string name = f.Name;
                                if (name == typeName)
                                {
                                    familyfound = f;
                                }
                            }
                        }
                    }
                }
                else if (this._familyConfiguratorViewModel.SelectedHostModelElementType == ConstantData.ElectricalFixture)
                {
                    foreach (KeyValuePair<string, List<FamilySymbol>> family in this._familyConfiguratorViewModel.FamilyTypeElectricalFixture)
                    {
                        string famName = family.Key;
                        if (famName == familyName)
                        {
                            List<FamilySymbol> familySymbols = family.Value;
                            foreach (FamilySymbol f in familySymbols)
                            {
                                string name = f.Name;
                                if (name == typeName)
                                {
                                    familyfound = f;
                                }
                            }
                        }
                    }

                }

                else if (this._familyConfiguratorViewModel.SelectedHostModelElementType == ConstantData.ElectricalEquipment)
                {
                    foreach (KeyValuePair<string, List<FamilySymbol>> family in this._familyConfiguratorViewModel.FamilyTypeElectricalEquipment)
                    {
                        string famName = family.Key;
                        if (famName == familyName)
                        {
                            List<FamilySymbol> familySymbols = family.Value;
                            foreach (FamilySymbol f in familySymbols)
                            {
                                string name = f.Name;
                                if (name == typeName)
                                {
                                    familyfound = f;
                                }
                            }
                        }
                    }




                }

                // Targets the active document, which Execute also stored in doc, so this
                // transaction and the placement transactions work on one document.
                using (Transaction transaction = new Transaction(CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document, "Activate_FamilyViewModel"))
                {
                    transaction.Start();

                    if (!familyfound.IsActive)
                        familyfound.Activate();

                    transaction.Commit();
                }
            }
            catch (Exception exception)
            {
                LogWriter_Error.LogWriter?.Invoke(exception, "MethodName", CommonData.CommonDataObj.GetErrorLogDirectory());
            }

        }



        /// <summary>
        /// Tests FacingOrientation against −X, X, Y and −Y in that order, using the per-coordinate
        /// 1e-9 tolerance of Compare. Any other facing returns NonUnit. The facing is read in the
        /// link's own coordinates, before any link transform.
        /// </summary>
        public Orientation GetOrientation(FamilyInstance familyInstance)
        {
            if (IsEqual(familyInstance.FacingOrientation, XYZ.BasisX.Negate()))
            {
                return Orientation.UnitXNegate;
            }
            else if (IsEqual(familyInstance.FacingOrientation, XYZ.BasisX))
            {
                return Orientation.UnitX;
            }
            else if (IsEqual(familyInstance.FacingOrientation, XYZ.BasisY))
            {
                return Orientation.UnitY;
            }
            else if (IsEqual(familyInstance.FacingOrientation, XYZ.BasisY.Negate()))
            {
                return Orientation.UnitYNegate;
            }
            else
            {
                return Orientation.NonUnit;
            }
        }

        /// <summary>
        /// Builds four named points from the linked element's model box. On any exception, such as
        /// an element without a point location, the dictionary comes back empty, and PlaceElements
        /// then fails its key lookup and logs.
        /// </summary>
        public void GetCornerPoints(FamilyInstance familyInstance, Element linkEle, Orientation orientation, out Dictionary<string, XYZ> cornerPoints)
        {
            cornerPoints = new Dictionary<string, XYZ>();
            try
            {
                BoundingBoxXYZ bBox = linkEle.get_BoundingBox(null);
                XYZ minPoint = bBox.Min;
                XYZ maxPoint = bBox.Max;

                LocationPoint locPoint = linkEle.Location as LocationPoint;
                // Location lifted to the top of the box, so the max corner is measured against a
                // point at its own height.
                XYZ testPoint = new XYZ(locPoint.Point.X, locPoint.Point.Y, bBox.Max.Z);

                XYZ correctPoint = null;
                // Picks whichever of min and max lies nearer the location. Location (-1.5,0,0),
                // min (-1.5,-0.25,0), max (1.5,0.25,7): distance1 is 0.25, distance2 about 3.01,
                // so min is taken. With equal distances neither branch runs and correctPoint stays
                // null.
                double distance1 = minPoint.DistanceTo(locPoint.Point);
                double distance2 = maxPoint.DistanceTo(testPoint);
                if (distance1 < distance2)
                {
                    correctPoint = minPoint;
                }
                else if (distance1 > distance2)
                {
                    correctPoint = maxPoint;
                }

                // Facing −X: the three derived points all lie on the box's Max.X face.
                if (orientation == Orientation.UnitXNegate)
                {
                    cornerPoints.Add("LeftSideBoundingPoint", correctPoint); //Left
                    cornerPoints.Add("RightSideBoundingPoint", new XYZ(bBox.Max.X, bBox.Min.Y, bBox.Max.Z)); //Right
                    cornerPoints.Add("UpperLeftBoundingPoint", new XYZ(bBox.Max.X, bBox.Max.Y, bBox.Min.Z)); //urLeft
                    cornerPoints.Add("UpperRightBoundingPoint", new XYZ(bBox.Max.X, bBox.Min.Y, bBox.Min.Z)); //urRight
                }
                else if (orientation == Orientation.UnitX)
                {
                    // Facing X: the three derived points all lie on the box's Min.X face.
                    cornerPoints.Add("LeftSideBoundingPoint", correctPoint); //Left
                    cornerPoints.Add("RightSideBoundingPoint", new XYZ(bBox.Min.X, bBox.Max.Y, bBox.Min.Z)); //Right
                    cornerPoints.Add("UpperLeftBoundingPoint", new XYZ(bBox.Min.X, bBox.Min.Y, bBox.Max.Z)); //urLeft
                    cornerPoints.Add("UpperRightBoundingPoint", new XYZ(bBox.Min.X, bBox.Max.Y, bBox.Max.Z)); //urRight
                }
                else if (orientation == Orientation.UnitY)
                {
                    // Facing Y: the three derived points all lie on the box's Min.Y face.
                    cornerPoints.Add("LeftSideBoundingPoint", correctPoint); //Left
                    cornerPoints.Add("RightSideBoundingPoint", new XYZ(bBox.Max.X, bBox.Min.Y, bBox.Min.Z)); //Right
                    cornerPoints.Add("UpperLeftBoundingPoint", new XYZ(bBox.Min.X, bBox.Min.Y, bBox.Max.Z)); //urLeft
                    cornerPoints.Add("UpperRightBoundingPoint", new XYZ(bBox.Max.X, bBox.Min.Y, bBox.Max.Z)); //urRight
                }
                else if (orientation == Orientation.UnitYNegate)
                {
                    // Facing −Y: the three derived points all lie on the box's Max.Y face.
                    cornerPoints.Add("LeftSideBoundingPoint", correctPoint); //Left
                    cornerPoints.Add("RightSideBoundingPoint", new XYZ(bBox.Min.X, bBox.Max.Y, bBox.Max.Z)); //Right
                    cornerPoints.Add("UpperLeftBoundingPoint", new XYZ(bBox.Max.X, bBox.Max.Y, bBox.Min.Z)); //urLeft
                    cornerPoints.Add("UpperRightBoundingPoint", new XYZ(bBox.Min.X, bBox.Max.Y, bBox.Min.Z)); //urRight
                }

            }
            catch (Exception exception)
            {
                LogWriter_Error.LogWriter?.Invoke(exception, "MethodName", CommonData.CommonDataObj.GetErrorLogDirectory());
            }
        }


        /// <summary>
        /// For rotated elements, bounds the tessellated geometry instead of the element box. Solids
        /// are collected only from geometry instances, their faces are triangulated, and every
        /// vertex widens an outline. Four corners of that outline are then returned.
        /// </summary>
        public void GetPointsNonUnit(FamilyInstance familyInstance, Element linkEle, RevitLinkInstance rvtLinkIns, out Dictionary<string, XYZ> cornerPoints)
        {
            cornerPoints = new Dictionary<string, XYZ>();
            try
            {
                BoundingBoxXYZ bBox = linkEle.get_BoundingBox(null);
                XYZ bbMin = new XYZ(bBox.Min.X, bBox.Min.Y, bBox.Min.Z);
                XYZ bbMax = new XYZ(bBox.Max.X, bBox.Max.Y, bBox.Max.Z);
                XYZ boundpt1;
                XYZ boundpt2;

                // Fine detail level yields the full modelled geometry; solids lying directly in
                // the geometry element, not inside a geometry instance, are not collected.
                Options glOptions = new Options();
                glOptions.DetailLevel = ViewDetailLevel.Fine;
                GeometryElement geomElement = linkEle.get_Geometry(glOptions);

                List<Solid> solids = new List<Solid>();
                Dictionary<Face, List<XYZ>> vertsDic = new Dictionary<Face, List<XYZ>>();


                foreach (GeometryObject geomObj in geomElement)
                {
                    GeometryInstance geomInst = geomObj as GeometryInstance;
                    if (geomInst != null)
                    {
                        // Instance geometry is already placed in the link document's coordinates,
                        // so the vertices match the wall outline used in PlaceElements.
                        GeometryElement geomInstanceElement = geomInst.GetInstanceGeometry();


                        foreach (GeometryObject geomInstanceObj in geomInstanceElement)
                        {
                            Solid solid = geomInstanceObj as Solid;
                            if (solid != null)
                                solids.Add(solid);
                        }
                    }
                }

                foreach (Solid solid in solids)
                {
                    FaceArray faces = solid.Faces;

                    foreach (Face face in faces)
                    {
                        if (face != null)
                        {
                            Mesh triangulatedMesh = face.Triangulate();
                            // Faces are dictionary keys by reference; adding the same face object
                            // twice would throw.
                            vertsDic.Add(face, triangulatedMesh.Vertices.ToList());
                        }
                    }
                }


                List<XYZ> lstVertices = new List<XYZ>();
                foreach (KeyValuePair<Face, List<XYZ>> item in vertsDic)
                {
                    lstVertices.AddRange(item.Value);
                }

                // With fewer than two vertices this index throws and the catch leaves the
                // dictionary empty.
                Outline outline = new Outline(lstVertices[0], lstVertices[1]); //create initial outline from first 2 points
                // The counter skips the first two vertices, which already seed the outline.
                int icounter = 0;
                foreach (XYZ vertice in lstVertices)
                {
                    if (icounter > 1)
                    {
                        outline.AddPoint(vertice); //Keep adding other points to expand the bound box
                    }
                    icounter++;
                }

                //need to determine position of bounding box points
                XYZ pointMax = outline.MaximumPoint;
                // Both outline corners are axis-aligned extremes in link coordinates, not corners
                // of the rotated element itself.
                XYZ pointMin = outline.MinimumPoint;

                //assume max and min are top-left and bottom-right positions
                boundpt1 = new XYZ(pointMin.X, pointMin.Y, pointMax.Z);
                // The two remaining points swap the Z of the extremes: boundpt1 takes the min X
                // and Y at the top, boundpt2 the max X and Y at the bottom.
                boundpt2 = new XYZ(pointMax.X, pointMax.Y, pointMin.Z);


                // All four keys PlaceElements looks up are added, mapped to the four corners
                // computed above.
                cornerPoints.Add("RightSideBoundingPoint", pointMax); //Right
                cornerPoints.Add("UpperLeftBoundingPoint", pointMin); //urLeft
                cornerPoints.Add("LeftSideBoundingPoint", boundpt1); //Left
                cornerPoints.Add("UpperRightBoundingPoint", boundpt2); //urRight

            }
            catch (Exception exception)
            {
                LogWriter_Error.LogWriter?.Invoke(exception, "MethodName", CommonData.CommonDataObj.GetErrorLogDirectory());
            }
        }


        /// <summary>
        /// Pushes each corner outward along a diagonal, keeps only pushed points that fall inside
        /// the wall's box, and places one instance per kept point on the wall's interior face,
        /// transformed into host coordinates.
        /// </summary>
        public void PlaceElements(Dictionary<string, XYZ> cornerPoints, XYZ refDir, HostObject wallhost, RevitLinkInstance rvtLinkIns, Level level, Outline walloutline)
        {
            try
            {
                XYZ extentPt = null;
                Dictionary<string, XYZ> hostAtPoint = new Dictionary<string, XYZ>();
                // Points are paired across two diagonals: LeftSide with UpperRight, and RightSide
                // with UpperLeft. Each point is moved away from its partner by the view-model
                // distance.
                extentPt = GetExtentedPoint(cornerPoints["LeftSideBoundingPoint"], cornerPoints["UpperRightBoundingPoint"]);
                hostAtPoint.Add("LeftSideBoundingPoint", extentPt);
                extentPt = GetExtentedPoint(cornerPoints["UpperRightBoundingPoint"], cornerPoints["LeftSideBoundingPoint"]);
                hostAtPoint.Add("UpperRightBoundingPoint", extentPt);
                extentPt = GetExtentedPoint(cornerPoints["RightSideBoundingPoint"], cornerPoints["UpperLeftBoundingPoint"]);
                hostAtPoint.Add("RightSideBoundingPoint", extentPt);
                extentPt = GetExtentedPoint(cornerPoints["UpperLeftBoundingPoint"], cornerPoints["RightSideBoundingPoint"]);
                hostAtPoint.Add("UpperLeftBoundingPoint", extentPt);


                // First interior side face of the linked wall; CreateLinkReference turns it into a
                // reference usable in the host document, so instances can be hosted on the linked
                // face.
                Reference face = HostObjectUtils.GetSideFaces(wallhost, ShellLayerType.Interior).FirstOrDefault();
                Reference rvtLinkRef = face.CreateLinkReference(rvtLinkIns);
                // Link-to-host transform; points and reference direction stay in link coordinates
                // until they are passed to placement.
                Transform linkTransform = rvtLinkIns.GetTotalTransform();


                bool cpInsideWall = false;
                foreach (KeyValuePair<string, XYZ> p in hostAtPoint)
                {
                    // A zero-size outline at the point; Intersects with tolerance 0.1 treats the
                    // point as inside if it lies within the wall box grown by 0.1 on every side.
                    Outline opnOutline = new Outline(p.Value, p.Value);
                    cpInsideWall = walloutline.Intersects(opnOutline, 0.1);

                    if (cpInsideWall)
                    {
                        // Each key picks its own view-model selection: LeftSide uses
                        // SelectedUpperLeft, UpperRight uses SelectedLeftSide, RightSide uses
                        // SelectedUpperRight, UpperLeft uses SelectedRightSide.
                        if (p.Key == "LeftSideBoundingPoint")
                        {
                            PlaceFamilyInstance(this._familyConfiguratorViewModel.SelectedUpperLeft, linkTransform.OfPoint(p.Value), rvtLinkRef, linkTransform.OfVector(refDir), level.Id);
                        }
                        else if (p.Key == "UpperRightBoundingPoint")
                        {
                            PlaceFamilyInstance(this._familyConfiguratorViewModel.SelectedLeftSide, linkTransform.OfPoint(p.Value), rvtLinkRef, linkTransform.OfVector(refDir), level.Id);
                        }
                        else if (p.Key == "RightSideBoundingPoint")
                        {
                            PlaceFamilyInstance(this._familyConfiguratorViewModel.SelectedUpperRight, linkTransform.OfPoint(p.Value), rvtLinkRef, linkTransform.OfVector(refDir), level.Id);
                        }
                        else if (p.Key == "UpperLeftBoundingPoint")
                        {
                            PlaceFamilyInstance(this._familyConfiguratorViewModel.SelectedRightSide, linkTransform.OfPoint(p.Value), rvtLinkRef, linkTransform.OfVector(refDir), level.Id);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                LogWriter_Error.LogWriter?.Invoke(exception, "MethodName", CommonData.CommonDataObj.GetErrorLogDirectory());
            }
        }

        /// <summary>
        /// Creates a sketch plane through startPoint, so it must run inside an open transaction.
        /// When a coordinate matches exactly, the plane is perpendicular to that axis and contains
        /// both points. Otherwise the normal is (end − start) × Z: for (0,0,0) to (3,4,5) that is
        /// (4,-3,0), normalized to (0.8,-0.6,0), giving a vertical plane through the line.
        /// </summary>
        private SketchPlane CreateSketchPlane(XYZ startPoint, XYZ endPoint)
        {
            XYZ normal;
            // Exact equality, not the tolerance helpers below, so a coordinate differing by 1e-12
            // falls through to the next test.
            if (startPoint.X == endPoint.X) { normal = XYZ.BasisX; }
            else if (startPoint.Y == endPoint.Y) { normal = XYZ.BasisY; }
            else if (startPoint.Z == endPoint.Z) { normal = XYZ.BasisZ; }
            else { normal = (endPoint - startPoint).CrossProduct(XYZ.BasisZ).Normalize(); }
            Plane plane = Plane.CreateByNormalAndOrigin(normal, startPoint);
            return SketchPlane.Create(CommonData.CommonDataObj.uiApp.ActiveUIDocument.Document, plane);
        }



        /// <summary>
        /// Gets the extented point.
        /// </summary>
        /// <param name="p">The point.</param>
        /// <param name="q">The query point.</param>
        /// <returns>The extented point.</returns>
        public XYZ GetExtentedPoint(XYZ p, XYZ q)
        {
            // Any exception, including the guard below or unparsable distance text, is logged and
            // leaves result null.
            XYZ result = null;
            try
            {
                if (p == q)
                    throw new ArgumentException("p == q");


                double d = p.DistanceTo(q);
                double extendedlength = Convert.ToDouble(this._familyConfiguratorViewModel.DistanceFromRefText);
                // Scales the p→q vector so its length equals the requested distance: p (0,0,0), q
                // (4,0,3), distance 1 gives d 5, r 0.2 and result (4.8,0,3.6), one unit past q. A
                // negative distance moves back toward p.
                double r = extendedlength / d;
                result = new XYZ(q.X + (r * (q.X - p.X)), q.Y + (r * (q.Y - p.Y)), q.Z + (r * (q.Z - p.Z)));
            }

            catch (Exception exception)
            {
                LogWriter_Error.LogWriter?.Invoke(exception, "MethodName", CommonData.CommonDataObj.GetErrorLogDirectory());
            }
            return result;
        }

        /// <summary>
        /// Compares the bounding box corners with the given point.
        /// </summary>
        /// <param name="bb">The BoundingBoxXYZ.</param>
        /// <param name="p">The XYZ point.</param>
        /// <returns>True if both comparisons are positive.</returns>
        public bool BoundingBoxXyzContains(BoundingBoxXYZ bb, XYZ p)
        {
            // Built on the lexicographic Compare, so the first differing coordinate decides. Min
            // (0,0,0), Max (10,10,10), p (5,50,5) returns true because X alone settles both
            // comparisons; a point equal to Min or Max returns false.
            return 0 < Compare(p, bb.Min)
              && 0 < Compare(bb.Max, p);
        }

        /// <summary>
        /// Compares two points coordinate by coordinate.
        /// </summary>
        /// <param name="p">The point.</param>
        /// <param name="q">The query point.</param>
        /// <returns>One of three values: 0, -1 or +1.</returns>
        public int Compare(XYZ p, XYZ q)
        {
            // Lexicographic: Y is consulted only when X ties within tolerance, and Z only when Y
            // also ties.
            int d = Compare(p.X, q.X);

            if (0 == d)
            {
                d = Compare(p.Y, q.Y);

                if (0 == d)
                {
                    d = Compare(p.Z, q.Z);
                }
            }
            return d;
        }

        /// <summary>
        /// Determines if two given points are (almost) equal.
        /// </summary>
        /// <param name="p">The Point.</param>
        /// <param name="q">The query point.</param>
        /// <returns>True if both points are (almost) equal.</returns>
        public bool IsEqual(XYZ p, XYZ q)
        {
            // Zero only when X, Y and Z each agree within 1e-9.
            return 0 == Compare(p, q);
        }

        /// <summary> 
        /// Determines if given value is close to zero within tolerance.
        /// </summary>
        /// <param name="a">The double value.</param>
        /// <param name="tolerance">The tolerance value.</param>
        /// <returns>True if zero.</returns>
        public bool IsZero(double a, double tolerance)
        {
            // Strict comparison, so a value whose magnitude equals the tolerance is not zero.
            return tolerance > Math.Abs(a);
        }

        /// <summary> 
        /// Determines if given value is close to zero.
        /// Using default tolerance value of 1E-09.
        /// </summary>
        /// <param name="a">The double value.</param>
        /// <returns>True if zero.</returns>
        public bool IsZero(double a)
        {
            // Absolute tolerance, the same for tiny and very large values.
            return IsZero(a, 1.0E-09);
        }

        /// <summary>
        /// Determines if two given values are equal.
        /// Delegated to the IsZero function.
        /// </summary>
        /// <param name="a">One value.</param>
        /// <param name="b">The other value to compare with.</param>
        /// <returns>True if two input values are (almost) equal.</returns>
        public bool IsEqual(double a, double b)
        {
            return IsZero(b - a);
        }

        /// <summary>
        /// Compares one value with another and returns:
        /// 0 if they differ no more than TOLERANCE
        /// -1 if the first value is less than the second one
        /// +1 if the first value is greater than the second one
        /// </summary>
        /// <param name="a">The first double value.</param>
        /// <param name="b">The second double value to compare with.</param>
        /// <returns>One of three values: 0, -1 or +1.</returns>
        public int Compare(double a, double b)
        {
            // Compare(1.0, 1.0000000005) returns 0, since the difference is below 1e-9;
            // Compare(1.0, 1.001) returns -1.
            return IsEqual(a, b) ? 0 : (a < b ? -1 : 1);
        }
    }
}

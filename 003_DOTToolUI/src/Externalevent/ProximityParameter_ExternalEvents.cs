/*
 * Reads data from linked Revit models through an external event so the work runs in Revit's API
 * context. Raise stores the argument, the application, the link instance ids, the mapper view
 * model and the element collection under a lock and raises the event. Execute later takes the
 * argument out, resets it, and passes the rest to the abstract overload.
 * ProximityParameter_ExternalEvents resolves each id to a loaded link document and hands it to
 * UICommonData.LinkModelmethod. Two static helpers convert points to project position coordinates.
 */
using EvtaRia;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalriDor.Externalevent;
using GalriDor.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using DOT_Tool_Utils.CommonData;
using DOT_Tool_Utils.Extension;
using System.Windows;
using static GalriDor.Common.UI_Common;
using Autodesk.Revit.Creation;
using System.Windows.Media;
using Document = Autodesk.Revit.DB.Document;
using System.Collections;
using Color = System.Windows.Media.Color;
using Application = Autodesk.Revit.ApplicationServices.Application;
using GalriDor.Common.FailurePreprocessor;
using DB = Autodesk.Revit.DB;


namespace GalriDor.Externalevent
{
    /// <summary>
    /// Uses the same single-slot pattern as the parameter setter handler, with the link ids, mapper
    /// view model and element collection stored alongside the argument.
    /// </summary>
    public abstract class ProximityParameter_ExternalEvents<TType> : IExternalEventHandler
    {
        private UIApplication _uIApplication = null;
        private List<ElementId> getLinkElementData;
        private ProximityParameterMapperViewModel _proximityParamMapper;
        private List<Tuple<string, int, List<string>>> _dicElementColl;
        /// <summary>
        /// Public field holding the last link document resolved by Execute; it is not cleared
        /// between ids or between calls.
        /// </summary>
        public Document linkDoc;

        // Object lock
        private readonly object
        _locker;

        // Waiting execution queue single instance field
        private TType
        _args;

        // ExternalEvent object used for raising this event
        private readonly ExternalEvent
        _myExEvent;

        /// <summary>
        /// Setup exceptions are logged through the null-conditional delegate and not rethrown.
        /// </summary>
        protected ProximityParameter_ExternalEvents()
        {
            try
            {
                _myExEvent = ExternalEvent.Create(this);
                _locker = new object();
                new LogWriter_Error();
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, DOT_Tool_Utils.CommonData.CommonDataObj.ErrorLogPath, CommonDataObj.GetErrorLogDirectory());
            }
        }

        /// <summary>
        /// Execution method
        /// </summary>
        /// <param name="uiApp">UI Application</param>
        public void Execute(UIApplication uiApp)
        {
            TType localArgs;

            // Get a local copy of args inside the lock
            lock (_locker)
            {
                // Only _args is reset to default; the other fields keep their values from the
                // latest Raise and are what the overload receives.
                localArgs = _args;
                // Clean up waiting Queue
                _args = default;
                _uIApplication = uiApp;
                getLinkElementData = this.getLinkElementData;
                _proximityParamMapper = this._proximityParamMapper;
                _dicElementColl = this._dicElementColl;
            }
            Execute(uiApp, localArgs, this.getLinkElementData, this._proximityParamMapper, this._dicElementColl);
        }

        /// <summary>
        /// Subclass to implement
        /// </summary>
        /// <param name="app">UI Application</param>
        /// <param name="args">Command args</param>
        /// <param name="linkElementData">Link instance Ids</param>
        /// <param name="proximityParameterMapper">Proximity parameter mapper view model</param>
        /// <param name="dicElementColl">Element collection data</param>
        public abstract void Execute(UIApplication app, TType args, List<ElementId> linkElementData, ProximityParameterMapperViewModel proximityParameterMapper, List<Tuple<string, int, List<string>>> dicElementColl);

        /// <summary>
        /// Method called by user form, used for executing Revit API code
        /// </summary>
        /// <param name="args">Command args</param>
        /// <param name="uiApp">UI Application</param>
        /// <param name="linkElementData">Link instance Ids</param>
        /// <param name="proximityParameterMapper">Proximity parameter mapper view model</param>
        /// <param name="dicElementColl">Element collection data</param>
        public void Raise(TType args, UIApplication uiApp, List<ElementId> linkElementData, ProximityParameterMapperViewModel proximityParameterMapper, List<Tuple<string, int, List<string>>> dicElementColl)
        {
            // Enter args in waiting queue
            lock (_locker)
            {
                // A second Raise before Execute runs replaces every stored value, so only the
                // latest request is processed.
                _args = args;
                _uIApplication = uiApp;
                getLinkElementData = linkElementData;
                _proximityParamMapper = proximityParameterMapper;
                _dicElementColl = dicElementColl;
            }

            // Call Execute
            _myExEvent.Raise();
        }

        public string GetName()
        {
            return "CF_TTN";
        }
    }


    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ProximityParameter_ExternalEvents : ProximityParameter_ExternalEvents<ProximityLinkModelViewModel>
    {
        /// <summary>
        /// Ids are resolved against the active document of CommonDataObj.uiApp, not the uiApp
        /// parameter. An id that resolves to nothing or to a non-link element is skipped.
        /// GetLinkDocument returns null for an unloaded link, and the second check then skips it.
        /// One try covers the whole loop, so an exception stops the remaining ids and is logged.
        /// </summary>
        public override void Execute(UIApplication uiApp, ProximityLinkModelViewModel args, List<ElementId> linkElementData, ProximityParameterMapperViewModel proximityParameterMapper, List<Tuple<string, int, List<string>>> dicElementColl)
        {
            try
            {
                    foreach (var item in linkElementData)
                    {

                        var element = CommonDataObj.uiApp.ActiveUIDocument.Document.GetElement(item);
                        if (element is RevitLinkInstance)
                        {
                            var linkInst = element as RevitLinkInstance;
                            linkDoc = linkInst.GetLinkDocument();

                        }




                        if (element is RevitLinkInstance && linkDoc != null)
                            UICommonData.LinkModelmethod(linkDoc, proximityParameterMapper, dicElementColl);
                    }
               
               
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, DOT_Tool_Utils.CommonData.CommonDataObj.ErrorLogPath, CommonDataObj.GetErrorLogDirectory());
            }
        }

        /// <summary>
        /// Picks the first BasePoint whose IsShared is false, which is the project base point
        /// rather than the survey point. The document must contain one, because projectBasePoint is
        /// dereferenced without a check.
        /// </summary>
        public static XYZ GetProjectBasePoint(Document doc)
        {
            List<Element> basePoints = new FilteredElementCollector(doc)
                    .OfClass(typeof(BasePoint))
                    .ToList();

            // Find the Project Base Point
            Element projectBasePoint = basePoints.Where(bp => bp is BasePoint && !(bp as BasePoint).IsShared).FirstOrDefault();

            // The minimum corner of the point's model bounding box (null view) is converted
            // through the active project location; the angle of the result is dropped and only
            // east-west, north-south and elevation are kept.
            var pos = projectBasePoint.get_BoundingBox(null).Min;
            var pro_pos = doc.ActiveProjectLocation.GetProjectPosition(pos);

            return new XYZ(pro_pos.EastWest, pro_pos.NorthSouth, pro_pos.Elevation);
        }

        /// <summary>
        /// Maps the internal origin to the active location's shared coordinates. Example: if the
        /// origin sits 100 east and 50 north at elevation 0 in that location, the result is (100,
        /// 50, 0).
        /// </summary>
        public static XYZ GetSharedCoordinates(Document doc)
        {
            XYZ wcs = new XYZ(0, 0, 0);

            // Get a project location
            ProjectLocation loc = doc.ActiveProjectLocation;
            ProjectPosition pos = loc.GetProjectPosition(wcs);

            return new XYZ(pos.EastWest, pos.NorthSouth, pos.Elevation);
        }
    }
}

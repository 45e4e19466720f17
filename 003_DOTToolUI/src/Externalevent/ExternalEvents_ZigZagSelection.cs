using EvtaRia;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;

namespace GalriDor.Externalevent
{
    /// <summary>
    /// Base for zig-zag selection handlers. Raise stores args plus numbering data, and Execute
    /// forwards them to the subclass in Revit API context.
    /// </summary>
    public abstract class ExternalEvents_ZigZagSelection<TType> : IExternalEventHandler
    {
        private readonly object _threadLock; //lock for this method to be called one event at a time
        private TType _args;
        private readonly ExternalEvent _revitEvent;

        /// <summary>
        /// Written only by Raise and never cleared, so each run receives the values from the most
        /// recent Raise.
        /// </summary>
        private List<string> _numberingList;
        private int _elementsCount;
        private string _destinationParam;
        private string _hostElementType;

        private UIApplication _uiApp = null;

        protected ExternalEvents_ZigZagSelection()
        {
            try
            {
                _revitEvent = ExternalEvent.Create(this);

                _threadLock = new object();
                new LogWriter_Error();
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, CommonMessages.APPLICATION_CRASH_MESSAGE, DOT_Tool_Utils.CommonData.CommonDataObj.GetErrorLogDirectory());
            }
        }

        /// <summary>
        /// Called by Revit through IExternalEventHandler; passes the stored data to the overriding Execute method.
        /// </summary>
        public void Execute(UIApplication uiApp)
        {
            TType args;
            lock (_threadLock)
            {
                args = _args;
                // Cleared so a second Execute without a new Raise receives default(TType) instead
                // of stale args.
                _args = default(TType);
                _uiApp = uiApp;
            }
            // The subclass runs outside the lock. Only args was reset; the list, count and names
            // keep their last raised values.
            Execute(uiApp, args, _numberingList, _elementsCount, _destinationParam, _hostElementType);
        }

        public abstract void Execute(UIApplication app, TType args, List<string> numberingList, int elementsCount, string destinationParam, string hostElementType);

        /// <summary>
        /// This method is a passage for passing data from c# form method to Main Execute method with the use of ExternalEvent.Raise().
        /// This method is exposed to object that implements this ExternalEvent_Method class to raise the ExternalEvent
        /// in Revit context to get the access to Modify Revit Document Data.
        /// </summary>
        /// <param name="args"></param>
        /// <param name="uiApp"></param>
        public void Raise(TType args, UIApplication uiApp, List<string> numberingList, int elementsCount, string destinationParam, string hostElementType)
        {
            // All values for one request are stored in a single lock before the event is raised.
            lock (_threadLock)
            {
                _args = args;
                _uiApp = uiApp;

                _numberingList = numberingList;
                _elementsCount = elementsCount;
                _destinationParam = destinationParam;
                _hostElementType = hostElementType;
            }
            // If the event is already pending, Revit runs Execute once, with the values from the
            // last Raise.
            _revitEvent.Raise();
        }

        /// <summary>
        /// Method is used to return the name of External_Event method.
        /// </summary>
        /// <returns>Name of the External_Event.</returns>
        public string GetName()
        {
            return nameof(ExternalEvents_ZigZagSelection<int>);
        }
    }
}

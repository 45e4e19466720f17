using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Linq;
using EvtaRia;
using Autodesk.Revit.Attributes;
using System.Windows;
using DOT_Tool_Utils;
using GalriDor.ViewModel;
using System.IO;

namespace GalriDor.Externalevent
{
    /// <summary>This class is used to call a method from backend(Revit) to front-end(.NET Framework).Callback come from external event API</summary>
    public abstract class ExternalEvent_FamilyConfiguratorHelper<TType> : IExternalEventHandler
    {
        private readonly object _threadLock; //lock for this method to be called one event at a time

        private TType _args;

        private readonly ExternalEvent _revitEvent;

        public FamilyConfiguratorViewModel _familyConfiguratorViewModel;

        public FamilySymbol familyfound;

        public Document doc = null;
        public Document linkDoc = null;


        protected ExternalEvent_FamilyConfiguratorHelper()
        {
            // Construction failures are logged rather than thrown, so creating the handler does
            // not stop the caller.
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
        /// Called by Revit through IExternalEventHandler; passes the stored arguments to the overriding Execute method.
        /// </summary>
        public void Execute(UIApplication uiApp)
        {
            TType args;
            lock(_threadLock)
            {
                args = _args;
                // Reset after reading so these args are not handed to a later Execute that had no
                // matching Raise.
                _args = default(TType);
            }
            // The abstract overload runs outside the lock, so Raise can store new args while it
            // works.
            Execute(uiApp, args);
            
        }

        /// <summary>
        /// This method is a passage for passing data from c# form method to Main Execute method with the use of ExternalEvent.Raise().
        /// This method is exposed to object that implements this ExternalEvent_Method class to raise the ExternalEvent 
        /// in Revit context to get the access to Modify Revit Document Data.
        /// </summary>
        /// <param name="args"></param>
        public void Raise(TType args, UIApplication uiApp, FamilyConfiguratorViewModel familyConfiguratorViewModel)
        {
            lock (_threadLock)
            { 
                _args = args;
                // The view model is kept in a public field for subclasses and, unlike _args, is
                // never cleared by Execute.
                _familyConfiguratorViewModel = familyConfiguratorViewModel;

            }
            // If the event is already pending, Revit runs Execute once, with whatever the last
            // Raise stored.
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
        public abstract void Execute(UIApplication app, TType args);
    }
}

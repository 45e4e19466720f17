using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using EvtaRia;
using static GalriDor.Common.UI_Common;
using GalriDor.ViewModel;
using Autodesk.Revit.Attributes;
using DOT_Tool_Utils.CommonData;
using DOT_Tool_Utils.Extension;

namespace GalriDor.Externalevent
{
    /// <summary>
    /// Base for zig-zag finish handlers. Raise stores the command args plus renumbering data, and
    /// Execute passes them to the subclass overload in Revit API context.
    /// </summary>
    public abstract class ExternalEvents_ZigZagFinish<TType> : IExternalEventHandler
    {
        private UIApplication _uIApplication = null;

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
        /// Set by Raise and, unlike _args, never reset by Execute. A run therefore sees the values
        /// from the last Raise, even if that was for an earlier request.
        /// </summary>
        List<string> _numberingList;
        string _destinationParam;
        SortingFilter _sortingFilter;
        List<Element> _lstSelectedElements;
        RenumberParameterViewModel _renumberParameterViewModel;

        protected ExternalEvents_ZigZagFinish()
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
                localArgs = _args;
                // Clean up waiting Queue
                _args = default;
                // Replaced with the UIApplication Revit hands to Execute, overwriting the one
                // stored by Raise.
                _uIApplication = uiApp;
            }
            // Only args was cleared. The view model, lists, parameter name and filter are passed
            // as last stored.
            Execute(uiApp, localArgs, _renumberParameterViewModel, _numberingList, _lstSelectedElements, _destinationParam, _sortingFilter);
        }

        /// <summary>
        /// Subclass to implement
        /// </summary>
        /// <param name="app">UI Application</param>
        /// <param name="args">Command args</param>
        /// <param name="renumberParameterViewModel">Renumber parameter view model</param>
        /// <param name="numberingList">Numbering values</param>
        /// <param name="lstSelectedElements">Selected elements</param>
        /// <param name="destinationParam">Destination parameter name</param>
        /// <param name="sortingFilter">Sorting filter</param>
        public abstract void Execute(UIApplication app, TType args, RenumberParameterViewModel renumberParameterViewModel, List<string> numberingList, List<Element> lstSelectedElements, string destinationParam, SortingFilter sortingFilter);

        /// <summary>
        /// Method called by user form, used for executing Revit API code
        /// </summary>
        /// <param name="args">Command args</param>
        /// <param name="uiApp">UI Application</param>
        /// <param name="renumberParameterViewModel">Renumber parameter view model</param>
        /// <param name="numberingList">Numbering values</param>
        /// <param name="lstSelectedElements">Selected elements</param>
        /// <param name="destinationParam">Destination parameter name</param>
        /// <param name="sortingFilter">Sorting filter</param>
        public void Raise(TType args, UIApplication uiApp, RenumberParameterViewModel renumberParameterViewModel, List<string> numberingList, List<Element> lstSelectedElements,
            string destinationParam, SortingFilter sortingFilter)
        {
            // Enter args in waiting queue
            lock (_locker)
            {
                // Every value is written under one lock; _args is the only one Execute resets.
                _args = args;
                _uIApplication = uiApp;
                _numberingList = numberingList;
                _destinationParam = destinationParam;
                _sortingFilter = sortingFilter;
                _lstSelectedElements = lstSelectedElements;
                _renumberParameterViewModel = renumberParameterViewModel;
            }

            // Call Execute
            _myExEvent.Raise();
        }

        public string GetName()
        {
            return "CF_TTN";
        }
    }
}

using EvtaRia;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using static GalriDor.Common.UI_Common;
using GalriDor.ViewModel;
using DOT_Tool_Utils.CommonData;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static GalriDor.Common.Subscription.SubscriptionCheck;

namespace GalriDor.Externalevent
{
    /// <summary>
    /// Renumber_ExternalEvent
    /// </summary>
    /// <typeparam name="TType"></typeparam>
    public abstract class Renumber_ExternalEvent<TType> : IExternalEventHandler
    {
        #region Private Fields
        /// <summary>
        /// argument field.
        /// </summary>
        private TType _args;
        /// <summary>
        /// object locker field
        /// </summary>
        private readonly object _lockObj;
        /// <summary>
        /// external event field
        /// </summary>
        private readonly ExternalEvent _exEvent;
        /// <summary>
        /// Revit UI Application field
        /// </summary>
        private UIApplication _uiApplication = null;
        /// <summary>
        /// Renumber Parmaeter ViewModel Objects
        /// </summary>
        private RenumberParameterViewModel _renumberParameterViewModel;
        /// <summary>
        /// Collection of Numbering List.
        /// </summary>
        private List<string> _numberingList;
        /// <summary>
        /// Numbering elements count
        /// </summary>
        private int _elementsCount = 0;
        /// <summary>
        /// destination parameter
        /// </summary>
        private string _destinationParam;
        /// <summary>
        /// host element type
        /// </summary>
        private string _hostElementType;
        /// <summary>
        /// Dictionary of element ids set through DicElementIds.
        /// </summary>
        private Dictionary<ElementId, string> _dicElementIds;
        /// <summary>
        /// Predefine method
        /// </summary>
        /// <param name="app"></param>
        /// <param name="args"></param>
        /// <param name="renumberParameterViewModel"></param>
        /// <param name="numberingList"></param>
        /// <param name="elementsCount"></param>
        public abstract void Execute(UIApplication app, TType args,
            RenumberParameterViewModel renumberParameterViewModel,
            List<string> numberingList, int elementsCount,
            string destinationParam,string hostElementType);
        #endregion

        #region Public Fields
        /// <summary>
        /// Count
        /// </summary>
        public int count;
        #endregion

        #region Public Properties
        /// <summary>
        /// Dictionary of element ids.
        /// </summary>
        public Dictionary<ElementId, string> dicElementIdCollection = null;

        /// <summary>
        /// Collection of parameter value.
        /// </summary>
        public List<string> paramValueCollection = null;
        #endregion

        #region Public Methods
        /// <summary>
        /// Set Dictionary of element ids.
        /// </summary>
        public Dictionary<ElementId, string> DicElementIds
        {
            // Write-only. It stores the caller's dictionary reference, so later changes by the
            // caller are visible here.
            set
            {
                _dicElementIds = value;
            }
        }

        /// <summary>
        /// Get Field
        /// </summary>
        private string lblCount;

        /// <summary>
        /// Plain string property with no change notification, so bound UI is not updated when it
        /// changes.
        /// </summary>
        public string LblCount
        {
            get
            {
                return lblCount;
            }
            set
            {
                 lblCount=value;
            }

        }
        /// <summary>
        /// Set Label Content
        /// </summary>
        public string SetLabelContent 
        {
            // Write-only alias that sets LblCount.
            set 
            {
                LblCount = value;
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Same construction rule as the other handlers. If Create fails, the error is logged,
        /// _exEvent stays null, and Raise would throw.
        /// </summary>
        protected Renumber_ExternalEvent()
        {
            try
            {
                _exEvent = ExternalEvent.Create(this);
                _lockObj = new object();
                new LogWriter_Error();

            }
            catch (Exception error)
            {
                LogWriter_Error.LogWriter?.Invoke(error,
                    _logFile_ChangeParam,CommonDataObj.GetErrorLogDirectory());
            }
        }
        #endregion
        /// <summary>
        /// Execute the external event
        /// </summary>
        /// <param name="uiApp"></param>

        public void Execute(UIApplication uiApp)
        {
            // Only the arguments are cleared after reading. The view model, numbering list, count,
            // destination parameter and host type stay as last raised.
            TType arg;
            lock (_lockObj)
            {
                arg = _args;
                _args = default;
                _uiApplication = uiApp;
            }
            // Values other than the arguments are read outside the lock.
            Execute(uiApp, arg, _renumberParameterViewModel, _numberingList,
                _elementsCount,_destinationParam,_hostElementType);
        }
        /// <summary>
        /// Raise the external event
        /// </summary>
        /// <param name="args"></param>
        /// <param name="uiApp"></param>
        /// <param name="renumberParameterViewModel"></param>
        /// <param name="numberingList"></param>
        /// <param name="elementsCount"></param>
        public void Raise(TType args, UIApplication uiApp,
            RenumberParameterViewModel renumberParameterViewModel,
            List<string> numberingList, int elementsCount,string destinationParam,
            string hostElementType)
        {
            // All seven values are stored together under the lock, so Execute never sees a mix of
            // two Raise calls for them.
            lock (_lockObj)
            {
                _args = args;
                _uiApplication = uiApp;
                _numberingList = numberingList;
                _elementsCount = elementsCount;
                _destinationParam = destinationParam;
                _hostElementType = hostElementType;
                _renumberParameterViewModel = renumberParameterViewModel;
            }
            // Returns at once. Revit calls Execute later, when it can run API code.
            _exEvent.Raise();
        }
        /// <summary>
        /// Returns an External Event name.
        /// </summary>
        /// <returns></returns>
        public string GetName() => _eventName;
    }
}

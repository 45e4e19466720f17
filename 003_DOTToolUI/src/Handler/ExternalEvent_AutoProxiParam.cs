using EvtaRia;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalriDor.Common.FailurePreprocessor;
using static GalriDor.Common.UI_Common;
using GalriDor.ViewModel;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Forms;
using DOT_Tool_Utils.CommonData;

namespace DOT_Tool.Handler
{
    /// <summary>
    /// The ExternalEvent_AutoProxiParam class made object and method for Revit API external event
    /// </summary>
    public abstract class ExternalEvent_AutoProxiParam<TType> : IExternalEventHandler
    {
        private readonly object _lock;
        private TType _args;
        private readonly ExternalEvent evt;
        UIApplication _uiApp = null;
        public XYZ min;
        public XYZ max;
        public double DistFromSrc;
        public string srcParamValueGrid;

        protected ExternalEvent_AutoProxiParam()
        {
            try
            {
                // ExternalEvent.Create must be called from a valid Revit API context, so handlers
                // have to be constructed there.
                evt = ExternalEvent.Create(this);
                _lock = new object();
                new LogWriter_Error();
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, MethodBase.GetCurrentMethod().DeclaringType.FullName, CommonDataObj.GetErrorLogDirectory());

            }
        }

        /// <summary>
        /// Used internally by Revit API
        /// </summary>
        public void Execute(UIApplication uiApp)
        {
            TType tempArgs;

            // The arguments are taken and cleared under the lock, so each stored value is consumed
            // once. Two Raise calls before Execute leave only the later arguments.
            lock (_lock)
            {
                tempArgs = _args;
                _args = default;
            }

            // This is called outside the lock, so a slow handler does not block Raise.
            Execute(uiApp, tempArgs);
        }

        public AutoProximityViewModel AutoProximityMapping = null;
        public Document linkDoc = null;
        public Document doc = null;
        public Element srcElement = null;
        /// <summary>
        /// Per-element source parameters, written by the derived handler for each element before
        /// its mapping is applied.
        /// </summary>
        public Parameter linkEleParam1 = null, linkEleParam2 = null, linkEleParam3 = null, linkEleParam4 = null, linkEleParam5 = null, linkEleParam6 = null, linkEleParam7 = null, linkEleParam8 = null;
        public abstract void Execute(UIApplication app, TType args);

        /// <summary>
        /// Requests Revit to run the Execute Method of this External Event When Next Opportunity occurs
        /// </summary>
        public void Raise(TType args, UIApplication uiApp)
        {

            lock (_lock)
            {
                _args = args;
                _uiApp = uiApp;
            }

            _ = evt.Raise();

        }
        /// <summary>
        /// The name specified when this External Event Handler Was Registered.
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            return "My Custom External Event Handler";
        }
    }
}

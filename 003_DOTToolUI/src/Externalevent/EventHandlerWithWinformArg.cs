using EvtaRia;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalriDor.Common.FailurePreprocessor;
using GalriDor.ViewModel;
using DOT_Tool_Utils.CommonData;
using DOT_Tool_Utils.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using static GalriDor.Common.UI_Common;
using static GalriDor.Common.Subscription.SubscriptionCheck;

namespace GalriDor.Externalevent
{
    /// <summary>
    /// Renumber helper's finish / cancel: clears the highlight of the picked elements; on cancel of click and go, restores their old values.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class EventHandlerWithWinformArg : IExternalEventHandler
    {
        private readonly object _lockObj = new object();
        private readonly ExternalEvent _exEvent;
        private RenumberParameterHelperViewModel _args;
        private Dictionary<ElementId, string> _dicElementIds;
        private HelperButtonAction _buttonAction;
        private Direction _direction;

        public EventHandlerWithWinformArg()
        {
            _exEvent = ExternalEvent.Create(this);
        }

        public void Execute(UIApplication uiApp)
        {
            RenumberParameterHelperViewModel helperUI;
            Dictionary<ElementId, string> dicElementIds;
            // Copy the shared fields under the lock so a Raise arriving during the loop cannot
            // swap them. A null dictionary becomes empty, so only an empty transaction is
            // committed.
            lock (_lockObj)
            {
                helperUI = _args;
                dicElementIds = _dicElementIds ?? new Dictionary<ElementId, string>();
            }
            Document doc = uiApp.ActiveUIDocument.Document;
            try
            {
                // All highlight resets and restored values go in one transaction. If anything
                // throws, it is disposed without Commit and Revit rolls back every change made in
                // the loop.
                using (Transaction tran = new Transaction(doc, "Revert"))
                {
                    tran.Start("Revert renumbering");
                    FailureHandlingOptions failOpt = tran.GetFailureHandlingOptions();
                    // The preprocessor is attached before any change, so failures raised by the
                    // edits below pass through it.
                    tran.SetFailureHandlingOptions(failOpt.SetFailuresPreprocessor(new FailurePreproccessor()));
                    foreach (var item in dicElementIds)
                    {
                        // An empty OverrideGraphicSettings removes the element's override in the
                        // active view, which clears the highlight.
                        doc.ActiveView.SetElementOverrides(item.Key, new OverrideGraphicSettings());
                        // Old values are written back only on Cancel outside zig-zag. Finish, or
                        // any zig-zag run, only clears the highlight.
                        if (_buttonAction == HelperButtonAction.Cancel && _direction != Direction.ZigZag)
                        {
                            Element element = doc.GetElement(item.Key);
                            // The instance parameter is tried first, then the type's. A restored
                            // value may therefore land on the type, which every instance of that
                            // type shares.
                            Parameter param = element.GetParameters(helperUI._destinationParam).FirstOrDefault() ?? doc.GetElement(element.GetTypeId())?.GetParameters(helperUI._destinationParam).FirstOrDefault();
                            UICommonData.SetParamValue(item.Value, param);
                        }
                    }
                    tran.Commit();
                }
            }
            catch (Exception error)
            {
                LogWriter_Error.LogWriter?.Invoke(error, _logFile_ChangeParam, CommonDataObj.GetErrorLogDirectory());
            }
        }

        public void Raise(RenumberParameterHelperViewModel args, UIApplication uiApp, Dictionary<ElementId, string> dicElementIds, HelperButtonAction buttonAction, Direction direction)
        {
            lock (_lockObj)
            {
                _args = args;
                _dicElementIds = dicElementIds;
                _buttonAction = buttonAction;
                _direction = direction;
            }
            // This only queues the request; Revit calls Execute later in API context.
            _exEvent.Raise();
        }

        public string GetName() => _eventName;
    }
}

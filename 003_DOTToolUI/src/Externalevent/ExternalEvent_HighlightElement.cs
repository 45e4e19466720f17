using EvtaRia;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DOT_Tool_Utils.CommonData;
using System;
using System.Collections.Generic;

namespace GalriDor.Externalevent
{
    /// <summary>
    /// Selects and shows one element in Revit API context.
    /// </summary>
    public class ExternalEvent_HighlightElement : IExternalEventHandler
    {
        private readonly object _lockObj = new object();
        private readonly ExternalEvent _exEvent;
        private string _elementId;

        public ExternalEvent_HighlightElement()
        {
            _exEvent = ExternalEvent.Create(this);
        }

        public void Execute(UIApplication uiApp)
        {
            string elementId;
            // Copy under the lock so a concurrent Raise cannot change the id while it is being
            // parsed.
            lock (_lockObj)
            {
                elementId = _elementId;
            }
            try
            {
                // The id text must parse as an int. A null or non-numeric id throws here and is
                // only logged, leaving the selection unchanged.
                List<ElementId> elementIds = new List<ElementId> { new ElementId(int.Parse(elementId)) };
                uiApp.ActiveUIDocument.Selection.SetElementIds(elementIds);
                // Selection is set first, so the view is brought to the element that is now
                // selected.
                uiApp.ActiveUIDocument.ShowElements(elementIds);
            }
            catch (Exception ex)
            {
                LogWriter_Error.LogWriter?.Invoke(ex, CommonMessages.APPLICATION_CRASH_MESSAGE, CommonDataObj.GetErrorLogDirectory());
            }
        }

        public void Raise(ViewModelBase args, UIApplication uiApp, string elementId)
        {
            lock (_lockObj)
            {
                _elementId = elementId;
            }
            _exEvent.Raise();
        }

        public string GetName() => nameof(ExternalEvent_HighlightElement);
    }

    /// <summary>
    /// Adds no members; it is a separate type so it can be created as its own handler with its own
    /// event.
    /// </summary>
    public class ExternalEvent_AutoProximityShowElement : ExternalEvent_HighlightElement
    {
    }
}

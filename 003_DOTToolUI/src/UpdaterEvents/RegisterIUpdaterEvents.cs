/*
 * Hooks an ElementAdditionEvent updater into Revit. The constructor registers it with
 * UpdaterRegistry at most once per session, tracked by a shared flag, and RegisterAdditionEvent
 * then adds category triggers that fire when elements are added.
 */
using Autodesk.Revit.DB;
using DOT_Tool_Utils.CommonData;
using System;

namespace DOT_Tool.UpdaterEvents
{
    public class RegisterIUpdaterEvents
    {
        readonly ElementAdditionEvent _elementAdditionEvent = null;

        public RegisterIUpdaterEvents()
        {
            _elementAdditionEvent = new ElementAdditionEvent(CommonDataObj.uiCtrlApp.ActiveAddInId);
            // The flag lives in shared CommonDataObj state, so later instances skip
            // RegisterUpdater and reuse the existing registration.
            if (!CommonDataObj.isUpdaterRegistered)
            {
                UpdaterRegistry.RegisterUpdater(_elementAdditionEvent, true);
                CommonDataObj.isUpdaterRegistered = true;
            }
        }

        public void RegisterAdditionEvent(Element e, BuiltInCategory category)
        {
            try
            {
                // A trigger covers every element of the given category and responds only to
                // additions. Any exception raised here is caught and ignored.
                ElementCategoryFilter filter = new ElementCategoryFilter(category);
                UpdaterRegistry.AddTrigger(_elementAdditionEvent.GetUpdaterId(), filter, Element.GetChangeTypeElementAddition());
            }
            catch (Exception ex)
            {
            }
        }
    }
}

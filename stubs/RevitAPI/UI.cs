// Stand-in for the Autodesk Revit API (Revit is not available here): the host UI side, commands, external events, picks.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit.UI
{
    public class UIApplication
    {
        public UIApplication(UIDocument activeUIDocument) { ActiveUIDocument = activeUIDocument; }
        public UIDocument ActiveUIDocument { get; set; }
    }
    public class UIControlledApplication
    {
        public UIControlledApplication(AddInId activeAddInId) { ActiveAddInId = activeAddInId; }
        public AddInId ActiveAddInId { get; }
    }

    public class UIDocument
    {
        readonly List<UIView> openViews = new List<UIView>();
        readonly Queue<XYZ> placements = new Queue<XYZ>();
        public UIDocument(Document document) { Document = document; Selection = new Selection.Selection(this); }
        public Document Document { get; }
        public Selection.Selection Selection { get; }
        public View ActiveView
        {
            get => Document.ActiveView;
            set { Document.ActiveView = value; Open(value); }
        }
        // the views opened so far: each view that has been active keeps its window
        public IList<UIView> GetOpenUIViews() { Open(ActiveView); return openViews.ToList(); }
        void Open(View view)
        {
            if (view != null && !openViews.Any(v => v.ViewId == view.Id)) openViews.Add(new UIView(view.Id));
        }
        /// <summary>
        /// Does nothing here, unlike Revit, which brings the given elements into view in the active
        /// view.
        /// </summary>
        public void ShowElements(ICollection<ElementId> elementIds) { }

        // points the user will click when asked to place a family instance
        public void AddPlacement(XYZ point) => placements.Enqueue(point);
        // places one instance per queued point in its own transaction, then ends as Revit does when the user presses Esc
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol)
        {
            using (var transaction = new Transaction(Document, "Place Family Instance"))
            {
                transaction.Start();
                while (placements.Count > 0)
                    Document.Add(new FamilyInstance { Category = familySymbol.Category, Name = familySymbol.Name, TypeId = familySymbol.Id, LevelId = ActiveView?.LevelId ?? ElementId.InvalidElementId, Location = new LocationPoint(placements.Dequeue()) });
                transaction.Commit();
            }
            throw new Exceptions.OperationCanceledException("The user cancelled the placement.");
        }
    }
    public class UIView
    {
        internal UIView(ElementId viewId) { ViewId = viewId; }
        public ElementId ViewId { get; }
        /// <summary>
        /// Has no effect here, unlike Revit, which zooms and centres the view on the rectangle.
        /// </summary>
        public void ZoomAndCenterRectangle(XYZ viewCorner1, XYZ viewCorner2) { }
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }
    public class ExternalEvent
    {
        static readonly List<ExternalEvent> raised = new List<ExternalEvent>();
        readonly IExternalEventHandler handler;
        ExternalEvent(IExternalEventHandler handler) { this.handler = handler; }
        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);
        public ExternalEventRequest Raise()
        {
            if (raised.Contains(this)) return ExternalEventRequest.Pending;
            raised.Add(this);
            return ExternalEventRequest.Accepted;
        }
        // what Revit does when it is idle (no command running, no transaction open): runs each raised handler's Execute once, in raise order
        public static int RunPendingHandlers(UIApplication app)
        {
            var run = raised.ToList();
            raised.Clear();
            foreach (var e in run) e.handler.Execute(app);
            return run.Count;
        }
    }
    public enum ExternalEventRequest { Accepted, Pending }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }
    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }
    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }
    }
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }
}

namespace Autodesk.Revit.UI.Selection
{
    public class Selection
    {
        readonly UIDocument uiDocument;
        readonly Queue<IList<Reference>> picks = new Queue<IList<Reference>>();
        internal Selection(UIDocument uiDocument) { this.uiDocument = uiDocument; }

        // what the user will pick next: one call answers one PickObject (its first reference) or one PickObjects; nothing queued = the user cancels
        public void AddPick(params Reference[] references) => picks.Enqueue(references);
        public Reference PickObject(ObjectType objectType) => NextPick().First();
        public Reference PickObject(ObjectType objectType, string statusPrompt) => PickObject(objectType);
        public IList<Reference> PickObjects(ObjectType objectType) => NextPick().ToList();
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt) =>
            NextPick().Where(r => selectionFilter.AllowElement(uiDocument.Document.GetElement(r.ElementId))).ToList();
        /// <summary>
        /// Leaves the selection unchanged here, unlike Revit, which replaces the current selection
        /// with these ids.
        /// </summary>
        public void SetElementIds(ICollection<ElementId> elementIds) { }

        IList<Reference> NextPick() => picks.Count > 0 ? picks.Dequeue() : throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
    }
    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }
    public enum ObjectType { Element, LinkedElement }
}

namespace Autodesk.Revit.Exceptions
{
    public class OperationCanceledException : Exception
    {
        public OperationCanceledException(string message) : base(message) { }
    }
}

namespace Autodesk.Revit.Attributes
{
    /// <summary>
    /// The mode argument is ignored here, unlike Revit, which keeps it as the attribute's mode to
    /// decide how the command's transactions are handled.
    /// </summary>
    public class TransactionAttribute : Attribute { public TransactionAttribute(TransactionMode mode) { } }
    public enum TransactionMode { Manual }
    public class RegenerationAttribute : Attribute { public RegenerationAttribute(RegenerationOption option) { } }
    public enum RegenerationOption { Manual }
}

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        /// <summary>
        /// This event is never raised here, because nothing in this class raises it, unlike Revit,
        /// which raises it while processing failures as a transaction is committed.
        /// </summary>
        public event EventHandler<DB.Events.FailuresProcessingEventArgs> FailuresProcessing;
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class FailuresProcessingEventArgs : EventArgs
    {
        readonly FailuresAccessor failuresAccessor;
        internal FailuresProcessingEventArgs(FailuresAccessor failuresAccessor) { this.failuresAccessor = failuresAccessor; }
        public FailuresAccessor GetFailuresAccessor() => failuresAccessor;
    }
}

namespace Autodesk.Revit.Creation
{
    public class Document
    {
        readonly DB.Document document;
        internal Document(DB.Document document) { this.document = document; }

        // a face-hosted instance: needs an open transaction and an active symbol; its host is the element the reference points at
        public FamilyInstance NewFamilyInstance(Reference reference, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
        {
            if (!symbol.IsActive) throw new ArgumentException("The symbol is not active.");
            if (document.OpenTransaction == null) throw new InvalidOperationException("Attempt to modify the model outside of transaction.");
            var instance = new FamilyInstance { Category = symbol.Category, Name = symbol.Name, TypeId = symbol.Id, Host = document.GetElement(reference.ElementId), Location = new LocationPoint(location) };
            instance.AddParameter("Schedule Level", StorageType.ElementId, null, false, null, BuiltInParameter.SCHEDULE_LEVEL_PARAM);
            return document.Add(instance);
        }
    }
}

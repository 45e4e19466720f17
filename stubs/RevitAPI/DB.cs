// Stand-in for the Autodesk Revit API (Revit is not available here): only what DOT-Tool calls, over an in-memory model.
// Building a model (tests, examples): `var doc = new Document();` then `doc.Add(new Element { Category = new Category(BuiltInCategory.OST_Doors, "Doors"), Name = "D1" })`
// (also Level, ViewPlan { LevelId }, Grid(Line.CreateBound(a, b)), FamilyInstance, FamilySymbol, Wall, RevitLinkInstance(linkDoc) { TotalTransform }, BasePoint, ElementType);
// parameters: `element.AddParameter("Mark", StorageType.String, "A1")`; model box: `element.Bounds`; location: `element.Location = new LocationPoint(p)`;
// type: `element.TypeId = type.Id`; view-owned: `element.OwnerViewId`; give each element the category Revit gives it (links: OST_RvtLinks).
// Added inside an open Transaction, an element is a change (rolled back, seen by updaters).
// Host side (UI.cs): `new UIApplication(new UIDocument(doc))`, picks queued with `Selection.AddPick(...)`, placements with `UIDocument.AddPlacement(point)`,
// raised external events run by `ExternalEvent.RunPendingHandlers(uiApp)` (the host being idle).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementId
    {
        public ElementId(int id) { IntegerValue = id; }
        public int IntegerValue { get; }
        public static ElementId InvalidElementId { get; } = new ElementId(-1);
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
        public override bool Equals(object obj) => obj is ElementId other && other.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
    }

    public class Category
    {
        public Category(BuiltInCategory category, string name) { Id = new ElementId((int)category); Name = name; }
        public ElementId Id { get; }
        public string Name { get; }
    }

    public class Element
    {
        readonly List<Parameter> parameters = new List<Parameter>();
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public Document Document { get; internal set; }
        public string Name { get; set; }
        public Category Category { get; set; }
        public ElementId LevelId { get; set; } = ElementId.InvalidElementId;
        public ElementId OwnerViewId { get; set; } = ElementId.InvalidElementId;
        public ElementId TypeId { get; set; } = ElementId.InvalidElementId;
        public Location Location { get; set; }
        public BoundingBoxXYZ Bounds { get; set; }
        public ParameterSet Parameters => new ParameterSet(parameters);

        public Parameter AddParameter(string name, StorageType storageType, object value = null, bool isReadOnly = false, ForgeTypeId unitTypeId = null, BuiltInParameter builtIn = BuiltInParameter.INVALID)
        {
            var parameter = new Parameter(this, name, storageType, value, isReadOnly, unitTypeId, builtIn);
            parameters.Add(parameter);
            return parameter;
        }
        public IList<Parameter> GetParameters(string name) => parameters.Where(p => p.Definition.Name == name).ToList();
        public Parameter get_Parameter(BuiltInParameter parameterId) => parameters.FirstOrDefault(p => p.BuiltIn == parameterId && parameterId != BuiltInParameter.INVALID);
        public ElementId GetTypeId() => TypeId;
        // model box for view == null; in a view only while the element is visible there
        public BoundingBoxXYZ get_BoundingBox(View view) => view == null || view.Shows(this) ? Bounds : null;
        // the element's geometry: an instance of one box solid spanning its bounding box
        public GeometryElement get_Geometry(Options options) => new GeometryElement(Bounds == null ? new GeometryObject[0] : new GeometryObject[] { new GeometryInstance(new GeometryElement(new GeometryObject[] { new Solid(Bounds) })) });
        public static ChangeType GetChangeTypeElementAddition() => ChangeType.Addition;
    }

    public class ElementType : Element { }
    public class FamilySymbol : ElementType
    {
        public Family Family { get; set; }
        public bool IsActive { get; private set; }
        public void Activate()
        {
            var old = IsActive;
            Document.Modify(() => IsActive = old);
            IsActive = true;
        }
    }
    public class Family : Element { }
    public class FamilyInstance : Element
    {
        public Element Host { get; set; }
        public FamilySymbol Symbol => Document?.GetElement(TypeId) as FamilySymbol;
        public XYZ FacingOrientation { get; set; } = XYZ.BasisY;
    }
    public class HostObject : Element { }
    public class Wall : HostObject { }
    public class BasePoint : Element { public bool IsShared { get; set; } }
    public class Level : Element
    {
        public double Elevation { get; set; }
        public ElementId FindAssociatedPlanViewId() => Document.Elements.OfType<ViewPlan>().FirstOrDefault(v => v.LevelId == Id && !v.IsTemplate)?.Id ?? ElementId.InvalidElementId;
    }
    public class Grid : Element
    {
        public Grid(Curve curve) { Curve = curve; Bounds = new BoundingBoxXYZ { Min = curve.Low, Max = curve.High }; }
        public Curve Curve { get; }
        public Outline GetExtents() => new Outline(Bounds.Min, Bounds.Max);
    }
    public class RevitLinkInstance : Element
    {
        readonly Document linkDocument;
        // name as Revit gives it: "File.rvt : 1 : location"; linkDocument null = unloaded link
        public RevitLinkInstance(Document linkDocument) { this.linkDocument = linkDocument; }
        public Document GetLinkDocument() => linkDocument;
        // where the link sits in the host (link coordinates to host coordinates); identity = origin to origin
        public Transform TotalTransform { get; set; } = new Transform();
        public Transform GetTotalTransform() => TotalTransform;
    }
    public class View : Element
    {
        readonly Dictionary<ElementId, OverrideGraphicSettings> overrides = new Dictionary<ElementId, OverrideGraphicSettings>();
        public bool IsTemplate { get; set; }
        public bool CanBePrinted { get; set; } = true;
        public ViewType ViewType { get; set; }
        // visible: owned by this view, or a model element on this view's level (or with no level, or the view has none)
        internal bool Shows(Element e) => e.OwnerViewId == Id || (e.OwnerViewId == ElementId.InvalidElementId && !(e is View) && !(e is ElementType)
            && (e.LevelId == ElementId.InvalidElementId || LevelId == ElementId.InvalidElementId || e.LevelId == LevelId));
        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings)
        {
            var old = GetElementOverrides(elementId);
            Document.Modify(() => overrides[elementId] = old);
            overrides[elementId] = overrideGraphicSettings;
        }
        public OverrideGraphicSettings GetElementOverrides(ElementId elementId) => overrides.TryGetValue(elementId, out var o) ? o : new OverrideGraphicSettings();
    }
    public class ViewPlan : View { public ViewPlan() { ViewType = ViewType.FloorPlan; } }
    public class SketchPlane : Element
    {
        public Plane Plane { get; private set; }
        public static SketchPlane Create(Document document, Plane plane)
        {
            var sketchPlane = new SketchPlane { Plane = plane };
            document.Modify(null);
            return document.Add(sketchPlane);
        }
    }
    public class ProjectLocation : Element
    {
        // shared coordinates of the project's internal origin
        public XYZ Origin { get; set; } = XYZ.Zero;
        /// <summary>
        /// Shared coordinates here are the internal-origin point plus a fixed Origin offset, so the
        /// project is never rotated. Revit's ProjectLocation also applies the angle to true north,
        /// and its ProjectPosition carries an Angle as well.
        /// </summary>
        public ProjectPosition GetProjectPosition(XYZ point) => new ProjectPosition(point.X + Origin.X, point.Y + Origin.Y, point.Z + Origin.Z);
    }
    public class ProjectPosition
    {
        internal ProjectPosition(double eastWest, double northSouth, double elevation) { EastWest = eastWest; NorthSouth = northSouth; Elevation = elevation; }
        public double EastWest { get; }
        public double NorthSouth { get; }
        public double Elevation { get; }
    }

    public class Definition
    {
        internal Definition(string name) { Name = name; }
        public string Name { get; }
    }

    public class ParameterSet : IEnumerable
    {
        readonly IEnumerable<Parameter> parameters;
        internal ParameterSet(IEnumerable<Parameter> parameters) { this.parameters = parameters.ToList(); }
        public IEnumerator GetEnumerator() => parameters.GetEnumerator();
    }

    public class Parameter
    {
        readonly Element element;
        readonly ForgeTypeId unitTypeId;
        object value;
        internal Parameter(Element element, string name, StorageType storageType, object value, bool isReadOnly, ForgeTypeId unitTypeId, BuiltInParameter builtIn)
        {
            this.element = element; Definition = new Definition(name); StorageType = storageType; this.value = value; IsReadOnly = isReadOnly; this.unitTypeId = unitTypeId; BuiltIn = builtIn;
        }
        internal BuiltInParameter BuiltIn { get; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public bool IsReadOnly { get; }
        public bool HasValue => value != null;
        public string AsString() => StorageType == StorageType.String ? (string)value : null;
        public double AsDouble() => StorageType == StorageType.Double && value != null ? Convert.ToDouble(value) : 0;
        public int AsInteger() => StorageType == StorageType.Integer && value != null ? (int)value : 0;
        public ElementId AsElementId() => StorageType == StorageType.ElementId && value != null ? (ElementId)value : ElementId.InvalidElementId;
        /// <summary>
        /// Double and Integer values come back as plain ToString() text, and the unit type id
        /// stored with the parameter is ignored. Revit formats AsValueString with the document's
        /// display units, so a length reads as feet and inches there rather than as a bare number
        /// of feet.
        /// </summary>
        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.ElementId: return element.Document?.GetElement(AsElementId())?.Name;
                case StorageType.String: return AsString();
                default: return HasValue ? value.ToString() : null;
            }
        }
        public ForgeTypeId GetUnitTypeId() => unitTypeId;
        public bool Set(string value) => Set(StorageType.String, value);
        public bool Set(double value) => Set(StorageType.Double, value);
        public bool Set(int value) => Set(StorageType.Integer, value);
        public bool Set(ElementId value) => Set(StorageType.ElementId, value);

        bool Set(StorageType storageType, object newValue)
        {
            if (IsReadOnly) throw new InvalidOperationException("The parameter is read-only.");
            if (storageType != StorageType) return false;
            var old = value;
            element.Document?.Modify(() => value = old);
            value = newValue;
            return true;
        }
    }

    public class Document
    {
        readonly SortedDictionary<int, Element> elements = new SortedDictionary<int, Element>();
        int nextId = 1;
        internal Transaction OpenTransaction;

        public Document()
        {
            Create = new Creation.Document(this);
            ActiveProjectLocation = new ProjectLocation();
        }
        public View ActiveView { get; set; }
        public ApplicationServices.Application Application { get; } = new ApplicationServices.Application();
        public Creation.Document Create { get; }
        public ProjectLocation ActiveProjectLocation { get; }
        internal IEnumerable<Element> Elements => elements.Values;

        // adds an element to the model: freely when building a model, as a change (undone by RollBack, seen by updaters) inside a transaction
        public T Add<T>(T element) where T : Element
        {
            element.Id = new ElementId(nextId++);
            element.Document = this;
            elements.Add(element.Id.IntegerValue, element);
            if (OpenTransaction != null)
            {
                OpenTransaction.Added.Add(element.Id);
                OpenTransaction.Undo.Add(() => elements.Remove(element.Id.IntegerValue));
            }
            return element;
        }
        public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.IntegerValue, out var e) ? e : null;

        // a change to the model: only inside an open transaction, undone by RollBack
        internal void Modify(Action undo)
        {
            if (OpenTransaction == null) throw new InvalidOperationException("Attempt to modify the model outside of transaction.");
            if (undo != null) OpenTransaction.Undo.Add(undo);
        }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        readonly Document document;
        readonly List<Func<Element, bool>> tests = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document) { this.document = document; }
        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
            var view = document.GetElement(viewId) as View ?? throw new ArgumentException("viewId is not a view of this document.");
            tests.Add(view.Shows);
        }
        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));
        public FilteredElementCollector OfCategory(BuiltInCategory category) => Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)category);
        public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);
        public FilteredElementCollector WherePasses(ElementFilter filter) => Where((filter ?? throw new ArgumentNullException(nameof(filter))).Passes);
        public IList<Element> ToElements() => this.ToList();
        public ICollection<ElementId> ToElementIds() => this.Select(e => e.Id).ToList();
        /// <summary>
        /// A collector with no tests yields every element of the document. Revit instead throws
        /// InvalidOperationException when a collector is iterated or extracted before any filter
        /// has been applied.
        /// </summary>
        public IEnumerator<Element> GetEnumerator() => document.Elements.Where(e => tests.All(t => t(e))).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        FilteredElementCollector Where(Func<Element, bool> test)
        {
            tests.Add(test);
            return this;
        }
    }

    public abstract class ElementFilter
    {
        internal abstract bool Passes(Element element);
    }
    public class ElementCategoryFilter : ElementFilter
    {
        readonly BuiltInCategory category;
        public ElementCategoryFilter(BuiltInCategory category) { this.category = category; }
        internal override bool Passes(Element element) => element.Category != null && element.Category.Id.IntegerValue == (int)category;
    }
    public class ElementMulticlassFilter : ElementFilter
    {
        readonly List<Type> types;
        public ElementMulticlassFilter(IList<Type> types) { this.types = types.ToList(); }
        internal override bool Passes(Element element) => types.Any(t => t.IsInstanceOfType(element));
    }
    public class BoundingBoxIntersectsFilter : ElementFilter
    {
        readonly Outline outline;
        public BoundingBoxIntersectsFilter(Outline outline) { this.outline = new Outline(outline.MinimumPoint, outline.MaximumPoint); }
        internal override bool Passes(Element element)
        {
            var box = element.get_BoundingBox(null);
            return box != null && outline.Intersects(new Outline(box.Min, box.Max), 0);
        }
    }

    public class Transaction : IDisposable
    {
        readonly Document document;
        string name;
        FailureHandlingOptions failureHandlingOptions = new FailureHandlingOptions();
        internal readonly List<ElementId> Added = new List<ElementId>();
        internal readonly List<Action> Undo = new List<Action>();

        public Transaction(Document document) { this.document = document; }
        public Transaction(Document document, string name) : this(document) { this.name = name; }
        TransactionStatus status = TransactionStatus.Uninitialized;

        public TransactionStatus Start() => Start(name);
        public TransactionStatus Start(string transactionName)
        {
            if (string.IsNullOrEmpty(transactionName)) throw new ArgumentException("A transaction needs a name.");
            if (document.OpenTransaction != null) throw new InvalidOperationException("The document already has an open transaction.");
            name = transactionName;
            Added.Clear();
            Undo.Clear();
            document.OpenTransaction = this;
            return status = TransactionStatus.Started;
        }
        public TransactionStatus Commit()
        {
            if (status != TransactionStatus.Started) throw new InvalidOperationException("The transaction has not been started.");
            UpdaterRegistry.ElementsAdded(document, Added);
            document.OpenTransaction = null;
            return status = TransactionStatus.Committed;
        }
        public TransactionStatus RollBack()
        {
            if (status != TransactionStatus.Started) throw new InvalidOperationException("The transaction has not been started.");
            for (int i = Undo.Count - 1; i >= 0; i--) Undo[i]();
            document.OpenTransaction = null;
            return status = TransactionStatus.RolledBack;
        }
        public FailureHandlingOptions GetFailureHandlingOptions() => failureHandlingOptions;
        public void SetFailureHandlingOptions(FailureHandlingOptions options) { failureHandlingOptions = options; }
        public void Dispose()
        {
            if (status == TransactionStatus.Started) RollBack();
        }
    }

    // the in-memory model posts no failures, so a preprocessor set here is never called
    public class FailureHandlingOptions
    {
        IFailuresPreprocessor preprocessor;
        bool clearAfterRollback;
        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor failuresPreprocessor) { preprocessor = failuresPreprocessor; return this; }
        public FailureHandlingOptions SetClearAfterRollback(bool clear) { clearAfterRollback = clear; return this; }
    }
    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }
    public class FailuresAccessor
    {
        internal FailuresAccessor() { }
        public void DeleteAllWarnings() { }
    }

    public class OverrideGraphicSettings
    {
        public Color ProjectionLineColor { get; private set; }
        public OverrideGraphicSettings SetProjectionLineColor(Color color) { ProjectionLineColor = color; return this; }
    }
    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
    }

    public class AddInId
    {
        public AddInId(Guid id) { Id = id; }
        internal Guid Id { get; }
    }
    public class UpdaterId
    {
        public UpdaterId(AddInId addInId, Guid updaterGuid) { AddInId = addInId; Guid = updaterGuid; }
        internal AddInId AddInId { get; }
        internal Guid Guid { get; }
    }
    public class ChangeType
    {
        internal static readonly ChangeType Addition = new ChangeType();
    }
    public interface IUpdater
    {
        void Execute(UpdaterData data);
        UpdaterId GetUpdaterId();
        ChangePriority GetChangePriority();
        string GetUpdaterName();
        string GetAdditionalInformation();
    }
    /// <summary>
    /// Only added ids are carried. Revit's UpdaterData also reports modified and deleted element
    /// ids, and it gives access to the document.
    /// </summary>
    public class UpdaterData
    {
        readonly ICollection<ElementId> added;
        internal UpdaterData(ICollection<ElementId> added) { this.added = added; }
        public ICollection<ElementId> GetAddedElementIds() => added;
    }
    // updaters are called from Transaction.Commit, inside the committing transaction, with the added elements their triggers match
    public static class UpdaterRegistry
    {
        static readonly List<(IUpdater updater, List<(ElementFilter filter, ChangeType change)> triggers)> updaters = new List<(IUpdater, List<(ElementFilter, ChangeType)>)>();

        /// <summary>
        /// isOptional is accepted and ignored. In Revit it decides whether a document that holds
        /// this updater's changes can open without the updater present.
        /// </summary>
        public static void RegisterUpdater(IUpdater updater, bool isOptional)
        {
            if (Find(updater.GetUpdaterId()) != null) throw new ArgumentException("An updater with this id is already registered.");
            updaters.Add((updater, new List<(ElementFilter, ChangeType)>()));
        }
        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change)
        {
            var triggers = Find(id) ?? throw new ArgumentException("The updater is not registered.");
            triggers.Add((filter, change));
        }

        static List<(ElementFilter, ChangeType)> Find(UpdaterId id) => updaters.FirstOrDefault(u => u.updater.GetUpdaterId().Guid == id.Guid).triggers;

        /// <summary>
        /// Only additions reach updaters, and only from a committing transaction. Revit can also
        /// fire triggers for element deletion and for parameter or geometry changes.
        /// </summary>
        internal static void ElementsAdded(Document document, List<ElementId> added)
        {
            foreach (var (updater, triggers) in updaters.ToList())
            {
                var ids = added.Where(id => document.GetElement(id) is Element e && triggers.Any(t => t.change == ChangeType.Addition && t.filter.Passes(e))).ToList();
                if (ids.Count > 0) updater.Execute(new UpdaterData(ids));
            }
        }
    }

    public class ElementSet { }

    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Doors = -2000023,
        OST_Rooms = -2000160,
        OST_MEPSpaces = -2003600,
        OST_ElectricalEquipment = -2001040,
        OST_ElectricalFixtures = -2001060,
        OST_LightingFixtures = -2001120,
        OST_SecurityDevices = -2008079,
        OST_Windows = -2000014,
        OST_CableTray = -2008130,
        OST_CableTrayFitting = -2008126,
        OST_LightingDevices = -2008087,
        OST_MechanicalEquipment = -2001140,
        OST_PipeAccessory = -2008055,
        OST_PlumbingFixtures = -2001160,
        OST_Walls = -2000011,
        OST_DuctAccessory = -2008016,
        OST_DuctTerminal = -2008013,
        OST_FireAlarmDevices = -2008085,
        OST_GenericModel = -2000151,
        OST_Grids = -2000220,
        OST_ProjectInformation = -2003101,
        OST_Sheets = -2003100,
        OST_Site = -2001260,
        OST_StructuralColumns = -2001330,
        OST_Conduit = -2008132,
        OST_ConduitFitting = -2008128,
        OST_ConduitRun = -2008149,
        OST_Curves = -2000041,
        OST_DataDevices = -2008083,
        OST_CommunicationDevices = -2008081,
        OST_Columns = -2000100,
        OST_CableTrayRun = -2008150,
        OST_DetailComponents = -2002000,
        OST_GenericAnnotation = -2000150,
        OST_Views = -2000279,
        OST_RvtLinks = -2001352,
    }
    public enum BuiltInParameter { INVALID = -1, SCHEDULE_LEVEL_PARAM }
    public enum StorageType { None, Integer, Double, String, ElementId }
    public enum ViewType { Undefined, FloorPlan, ProjectBrowser }
    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed }
    public enum FailureProcessingResult { Continue }
    public enum ChangePriority { MEPAccessoriesFittingsSegmentsWires }
}

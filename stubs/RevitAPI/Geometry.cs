// Stand-in for the Autodesk Revit API (Revit is not available here): points, lines, boxes, geometry, references and units.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Autodesk.Revit.DB
{
    // like Revit's XYZ: no value equality (== compares references)
    public class XYZ
    {
        public XYZ() : this(0, 0, 0) { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);
        public XYZ Negate() => new XYZ(-X, -Y, -Z);
        public double DotProduct(XYZ v) => X * v.X + Y * v.Y + Z * v.Z;
        public XYZ CrossProduct(XYZ v) => new XYZ(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        public double DistanceTo(XYZ p) => (this - p).GetLength();
        public double GetLength() => Math.Sqrt(DotProduct(this));
        public XYZ Normalize() => this * (1 / GetLength());
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator *(XYZ a, double f) => new XYZ(a.X * f, a.Y * f, a.Z * f);
    }

    // like Revit's Transform: a point maps to Origin + BasisX * x + BasisY * y + BasisZ * z, a vector without the Origin
    public class Transform
    {
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ BasisX { get; set; } = XYZ.BasisX;
        public XYZ BasisY { get; set; } = XYZ.BasisY;
        public XYZ BasisZ { get; set; } = XYZ.BasisZ;
        public XYZ OfPoint(XYZ point) => Origin + OfVector(point);
        public XYZ OfVector(XYZ vector) => BasisX * vector.X + BasisY * vector.Y + BasisZ * vector.Z;
    }

    public abstract class Curve
    {
        internal XYZ Start, End;
        internal XYZ Low => new XYZ(Math.Min(Start.X, End.X), Math.Min(Start.Y, End.Y), Math.Min(Start.Z, End.Z));
        internal XYZ High => new XYZ(Math.Max(Start.X, End.X), Math.Max(Start.Y, End.Y), Math.Max(Start.Z, End.Z));

        // bounded segments: the same segment is Equal, crossing or touching ones Overlap (with the point), others Disjoint
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            const double tolerance = 1e-9;
            resultArray = new IntersectionResultArray();
            if (Start.DistanceTo(curve.Start) < tolerance && End.DistanceTo(curve.End) < tolerance) return SetComparisonResult.Equal;
            XYZ u = End - Start, v = curve.End - curve.Start, w = Start - curve.Start;
            double a = u.DotProduct(u), b = u.DotProduct(v), c = v.DotProduct(v), d = u.DotProduct(w), e = v.DotProduct(w);
            double denominator = a * c - b * b;
            // Parallel or collinear segments always land here as Disjoint, including the same
            // segment with its ends swapped and collinear segments that share a stretch. Revit
            // reports overlapping collinear lines as Overlap, Subset or Superset instead.
            if (Math.Abs(denominator) < tolerance) return SetComparisonResult.Disjoint;
            double s = (b * e - c * d) / denominator, t = (a * e - b * d) / denominator;
            XYZ p = Start + u * s, q = curve.Start + v * t;
            if (s < -tolerance || s > 1 + tolerance || t < -tolerance || t > 1 + tolerance || p.DistanceTo(q) > 1e-6) return SetComparisonResult.Disjoint;
            resultArray.Results.Add(new IntersectionResult(p));
            return SetComparisonResult.Overlap;
        }
        public XYZ Evaluate(double parameter, bool normalized) => Start + (End - Start) * (normalized ? parameter : parameter / (End - Start).GetLength());
    }
    public class Line : Curve
    {
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2) => new Line { Start = endpoint1, End = endpoint2 };
    }
    public class IntersectionResult
    {
        internal IntersectionResult(XYZ point) { XYZPoint = point; }
        public XYZ XYZPoint { get; }
    }
    public class IntersectionResultArray : IEnumerable
    {
        internal readonly List<IntersectionResult> Results = new List<IntersectionResult>();
        public IEnumerator GetEnumerator() => Results.GetEnumerator();
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
    }
    public class Outline : IDisposable
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint) { MinimumPoint = minimumPoint; MaximumPoint = maximumPoint; }
        public XYZ MinimumPoint { get; private set; }
        public XYZ MaximumPoint { get; private set; }
        public void AddPoint(XYZ point)
        {
            MinimumPoint = new XYZ(Math.Min(MinimumPoint.X, point.X), Math.Min(MinimumPoint.Y, point.Y), Math.Min(MinimumPoint.Z, point.Z));
            MaximumPoint = new XYZ(Math.Max(MaximumPoint.X, point.X), Math.Max(MaximumPoint.Y, point.Y), Math.Max(MaximumPoint.Z, point.Z));
        }
        // boxes overlap (touching included) once each is grown by tolerance
        public bool Intersects(Outline outline, double tolerance) =>
            MinimumPoint.X - tolerance <= outline.MaximumPoint.X && outline.MinimumPoint.X <= MaximumPoint.X + tolerance &&
            MinimumPoint.Y - tolerance <= outline.MaximumPoint.Y && outline.MinimumPoint.Y <= MaximumPoint.Y + tolerance &&
            MinimumPoint.Z - tolerance <= outline.MaximumPoint.Z && outline.MinimumPoint.Z <= MaximumPoint.Z + tolerance;
        public void Dispose() { }
    }

    public abstract class Location { }
    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point) { Point = point; }
        public XYZ Point { get; }
    }
    public class LocationCurve : Location
    {
        public LocationCurve(Curve curve) { Curve = curve; }
        public Curve Curve { get; }
    }

    public class Options { public ViewDetailLevel DetailLevel { get; set; } }
    public abstract class GeometryObject { }
    public class GeometryElement : IEnumerable<GeometryObject>
    {
        readonly IEnumerable<GeometryObject> objects;
        internal GeometryElement(IEnumerable<GeometryObject> objects) { this.objects = objects; }
        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    public class GeometryInstance : GeometryObject
    {
        readonly GeometryElement geometry;
        internal GeometryInstance(GeometryElement geometry) { this.geometry = geometry; }
        public GeometryElement GetInstanceGeometry() => geometry;
    }
    // a box solid: six rectangular faces
    public class Solid : GeometryObject
    {
        internal Solid(BoundingBoxXYZ box)
        {
            XYZ l = box.Min, h = box.Max;
            Func<double, double, double, XYZ> p = (x, y, z) => new XYZ(x, y, z);
            Faces = new FaceArray(new[]
            {
                new Face(p(l.X, l.Y, l.Z), p(h.X, l.Y, l.Z), p(h.X, h.Y, l.Z), p(l.X, h.Y, l.Z)),
                new Face(p(l.X, l.Y, h.Z), p(h.X, l.Y, h.Z), p(h.X, h.Y, h.Z), p(l.X, h.Y, h.Z)),
                new Face(p(l.X, l.Y, l.Z), p(h.X, l.Y, l.Z), p(h.X, l.Y, h.Z), p(l.X, l.Y, h.Z)),
                new Face(p(l.X, h.Y, l.Z), p(h.X, h.Y, l.Z), p(h.X, h.Y, h.Z), p(l.X, h.Y, h.Z)),
                new Face(p(l.X, l.Y, l.Z), p(l.X, h.Y, l.Z), p(l.X, h.Y, h.Z), p(l.X, l.Y, h.Z)),
                new Face(p(h.X, l.Y, l.Z), p(h.X, h.Y, l.Z), p(h.X, h.Y, h.Z), p(h.X, l.Y, h.Z)),
            });
        }
        public FaceArray Faces { get; }
    }
    public class FaceArray : IEnumerable
    {
        readonly Face[] faces;
        internal FaceArray(Face[] faces) { this.faces = faces; }
        public IEnumerator GetEnumerator() => faces.GetEnumerator();
    }
    public class Face
    {
        readonly XYZ[] corners;
        internal Face(params XYZ[] corners) { this.corners = corners; }
        /// <summary>
        /// The mesh's vertices are just the face's four corners, with no triangle list. Revit's
        /// Triangulate returns a mesh of triangles, read through NumTriangles and get_Triangle.
        /// </summary>
        public Mesh Triangulate() => new Mesh(corners);
    }
    public class Mesh
    {
        internal Mesh(IList<XYZ> vertices) { Vertices = vertices; }
        public IList<XYZ> Vertices { get; }
    }
    public class Plane
    {
        XYZ normal, origin;
        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin) => new Plane { normal = normal, origin = origin };
    }

    // a picked or face reference: ElementId in the document it lives in; for a link reference, the link instance plus LinkedElementId inside the link
    public class Reference
    {
        public Reference(Element element) { ElementId = element.Id; }
        public ElementId ElementId { get; private set; }
        public ElementId LinkedElementId { get; private set; } = ElementId.InvalidElementId;
        public Reference CreateLinkReference(RevitLinkInstance revitLinkInstance) => new Reference(revitLinkInstance) { LinkedElementId = ElementId };
    }
    public static class HostObjectUtils
    {
        /// <summary>
        /// Returns one reference to the whole host element, whatever the shellLayerType. Revit
        /// returns references to the actual faces on the requested side of the wall.
        /// </summary>
        public static IList<Reference> GetSideFaces(HostObject hostObject, ShellLayerType shellLayerType) => new List<Reference> { new Reference(hostObject) };
    }

    public class ForgeTypeId
    {
        public ForgeTypeId(string typeId) { TypeId = typeId; }
        public string TypeId { get; }
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a?.TypeId == b?.TypeId;
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
        public override bool Equals(object obj) => obj is ForgeTypeId other && other.TypeId == TypeId;
        public override int GetHashCode() => TypeId?.GetHashCode() ?? 0;
    }
    public static class UnitTypeId { public static ForgeTypeId FeetFractionalInches { get; } = new ForgeTypeId("unit:feetFractionalInches"); }
    public static class SpecTypeId { public static ForgeTypeId Length { get; } = new ForgeTypeId("spec:length"); }
    public class Units
    {
        readonly UnitSystem unitSystem;
        public Units(UnitSystem unitSystem) { this.unitSystem = unitSystem; }
    }
    public static class UnitFormatUtils
    {
        // imperial length text to feet: 5' 6 1/2", 5'-6", 6", 7 1/2", 5.5 (no mark = feet)
        public static bool TryParse(Units units, ForgeTypeId specTypeId, string stringToParse, out double value)
        {
            // The units and specTypeId arguments are ignored, so only imperial length text or a
            // bare number is understood. Revit parses by the given spec and by the format of the
            // given Units, metric included.
            value = 0;
            var m = Regex.Match(stringToParse ?? "", @"^\s*(?:(-?\d+(?:\.\d+)?)\s*')?\s*-?\s*(?:(\d+(?:\.\d+)?)?\s*(?:(\d+)\s*/\s*(\d+))?\s*(""))?\s*$");
            if (!m.Success || (m.Groups[1].Value == "" && m.Groups[5].Value == ""))
                return double.TryParse(stringToParse, out value);
            double feet = m.Groups[1].Value == "" ? 0 : double.Parse(m.Groups[1].Value);
            double inches = (m.Groups[2].Value == "" ? 0 : double.Parse(m.Groups[2].Value)) + (m.Groups[3].Value == "" ? 0 : double.Parse(m.Groups[3].Value) / double.Parse(m.Groups[4].Value));
            value = feet + (feet < 0 || m.Groups[1].Value.StartsWith("-") ? -inches : inches) / 12;
            return true;
        }
    }

    public enum SetComparisonResult { Disjoint, Overlap, Equal }
    public enum ShellLayerType { Interior }
    public enum ViewDetailLevel { Fine }
    public enum UnitSystem { Imperial }
}

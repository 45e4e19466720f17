/*
 * Holds one grid intersection: a number, the intersecting grids as text, and Revit's
 * IntersectionResult point.
 */
using Autodesk.Revit.DB;

namespace GalriDor.Common
{
    public class GridIntersection
    {
        public string number { get; set; }

        public string IntersectingGrids {  get; set; }

        public IntersectionResult intersectingPoint { get; set; }
    }
}

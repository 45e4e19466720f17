/*
 * Struct wrapping one Revit Element; copying the struct copies only the reference.
 */
using Autodesk.Revit.DB;

namespace GalriDor.model
{
    public struct MyElement
    {
        public Element element;
    }
}

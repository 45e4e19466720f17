/*
 * Carries an AutoSelection, two single Revit elements, a list of Revit elements and a source
 * parameter string as plain settable properties with no logic.
 */
namespace DOT_Tool
{
    public class NewElement
    {
        public AutoSelection autoSelection { get; set; }
        public Autodesk.Revit.DB.Element sourceElement { get; set; }
        public Autodesk.Revit.DB.Element destionationElement { get; set; }
        public System.Collections.Generic.IList<Autodesk.Revit.DB.Element> elements { get; set; }
        public string sourceParamValue { get; set; }
    }
}

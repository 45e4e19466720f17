/*
 * String record of a sheet: a number, the sheet number and name, and its element id as text.
 */
namespace GalriDor.Common
{
    public class SheetElementData
    {
        public string number { get; set; }

        public string SheetNumber { get; set; }
        public string SheetName { get; set; }
        public string elementId { get; set; }
    }
}

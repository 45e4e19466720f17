/*
 * Plain string record of a linear element: a number, its element id as text, and a name.
 */
namespace GalriDor.Common
{
    public class LinearElementData
    {
        public string number { get; set; }

        public string elementId { get; set; }

        public string name { get; set; }
    }
}

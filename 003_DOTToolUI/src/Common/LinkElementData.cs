/*
 * String record of a linked element with a Checked flag; its element id is kept as text.
 */
namespace GalriDor.Common
{
    public class LinkElementData
    {
        public string number { get; set; }
        public string name { get; set; }

        public bool Checked { get; set; }

        public string elementId { get; set; }
    }
}

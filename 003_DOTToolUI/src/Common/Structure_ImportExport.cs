/*
 * Carries one element type name and eight text slots as a flat record with no behaviour, and any
 * member left unset stays null.
 */
namespace GalriDor.Common
{
    public class Structure_ImportExport
    {
        public string SrcEleType { get; set; }
        public string SrcParam1 { get; set; }
        public string SrcParam2 { get; set; }
        public string SrcParam3 { get; set; }
        public string SrcParam4 { get; set; }
        public string SrcParam5 { get; set; }
        public string SrcParam6 { get; set; }
        public string SrcParam7 { get; set; }
        public string SrcParam8 { get; set; }
    }
}

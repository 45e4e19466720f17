/*
 * Stores one proximity mapping configuration as settable properties without behaviour: a name, two
 * model flags, source and destination element types, a validation flag, parameter and value, a
 * distance, and eight source plus eight destination parameter slots.
 */
namespace GalriDor.Common
{
    public class Structure_ProximityParameterMapper
    {
        public string ConfigName { get; set; }
        /// <summary>
        /// The two model flags are independent bools, so nothing here stops both or neither being
        /// true.
        /// </summary>
        public bool radioLinkModel { get; set; }
        public bool radioHostModel { get; set; }
        public string SrcEleType { get; set; }
        public string DestEleType { get; set; }
        public bool ValidationChxBox { get; set; }
        public string ValidationParam { get; set; }
        public string ParamValue { get; set; }
        /// <summary>
        /// The distance is kept as text and accepted without any parsing or numeric check.
        /// </summary>
        public string DistanceFromSource { get; set; }

        public string SrcParam1 { get; set; }
        public string SrcParam2 { get; set; }
        public string SrcParam3 { get; set; }
        public string SrcParam4 { get; set; }
        public string SrcParam5 { get; set; }
        public string SrcParam6 { get; set; }
        public string SrcParam7 { get; set; }
        public string SrcParam8 { get; set; }

        /// <summary>
        /// Unset destination slots stay null.
        /// </summary>
        public string DesParam1 { get; set; }
        public string DesParam2 { get; set; }
        public string DesParam3 { get; set; }
        public string DesParam4 { get; set; }
        public string DesParam5 { get; set; }
        public string DesParam6 { get; set; }
        public string DesParam7 { get; set; }
        public string DesParam8 { get; set; }

    }
}

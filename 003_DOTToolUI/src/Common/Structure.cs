/*
 * Holds plain data for a configuration: a model name, three mode flags, a configuration name,
 * source and destination element types, and eight string parameters for each side. It has no logic
 * or validation, so every string stays null and every flag false until a caller sets it.
 */
using System;

namespace GalriDor.Common
{
    /// <summary>
    /// Marking the class serializable lets runtime serializers write all the auto-property backing
    /// fields.
    /// </summary>
    [Serializable]
    public class Structure
    {        

        public Structure()
        {

        }

        public string Model { get; set; }
        public bool RepeatMode { get; set; }
        public bool radioLinkModel { get; set; }
        public bool radioHostModel { get; set; }
        public string ConfigName { get; set; }
        public string SrcEleType { get; set; }
        public string DestEleType { get; set; }
        public string DestinationElementTypeName { get; set; }
        /// <summary>
        /// The eight source slots are raw strings, and nothing here checks their format.
        /// </summary>
        public string SrcParam1 { get; set; }
        public string SrcParam2 { get; set; }
        public string SrcParam3 { get; set; }
        public string SrcParam4 { get; set; }
        public string SrcParam5 { get; set; }
        public string SrcParam6 { get; set; }
        public string SrcParam7 { get; set; }
        public string SrcParam8 { get; set; }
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

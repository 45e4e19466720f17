/*
 * Two plain data classes hold renumbering settings. The first carries a destination filter, a
 * validation option, a linear or click-and-go mode, and the numbering text fields. The setting
 * variant repeats these fields and adds project, selection or none scope flags, a zigzag mode and
 * a configuration name.
 */
namespace GalriDor.Common
{
    public class Structure_RenumberParameter
    {
        public string DestEleType { get; set; }
        public bool ValidationChxbox { get; set; }
        public string ValidationParam { get; set; }
        public string ParamValue { get; set; }

        /// <summary>
        /// Separate bools, so no rule here keeps exactly one mode selected.
        /// </summary>
        public bool RadiobtnLinear { get; set; }
        public bool RadiobtnClickandGo { get; set; } 

        public string ParamtoBeNumber { get; set; }
        /// <summary>
        /// Start and increment are stored as text and are not parsed in this class.
        /// </summary>
        public string StartingTxt { get; set; }
        public string IncrementTxt { get; set; } 
        public string PrefixTxt { get; set; }
        public string SuffixTxt { get; set; }
        /// <summary>
        /// An ordinary settable string, not built here from prefix, start and suffix.
        /// </summary>
        public string PreviewTxt { get; set; }
    }

    public class Structure_RenumberParameterSetting
    {
        /// <summary>
        /// Each scope flag is its own bool, so more than one can be true at once.
        /// </summary>
        public bool RadiobtnProject { get; set; }
        public bool RadiobtnSelection { get; set; }
        public bool RadiobtnNone { get; set; }
        
        public string DestEleType { get; set; }
        public bool ValidationChxbox { get; set; }
        public string ValidationParam { get; set; }
        public string ParamValue { get; set; }

        public string ParamtoBeNumber { get; set; }
        public string StartingTxt { get; set; }
        public bool RadiobtnZigzag { get; set; }
        public bool RadiobtnLinear { get; set; }
        public bool RadiobtnClickandGo { get; set; } 
        public string IncrementTxt { get; set; }
        public string PrefixTxt { get; set; }
        public string SuffixTxt { get; set; }
        public string PreviewTxt { get; set; }
        /// <summary>
        /// Named ConfigName here, while the proximity mapper uses ConfigurationName.
        /// </summary>
        public string ConfigName { get; set; }
    }
}

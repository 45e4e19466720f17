/*
 * Holds one named set of settings as plain auto-properties of text values and on/off flags, with
 * no logic, checks or links between members. Every string starts as null and every bool as false
 * until a caller assigns it.
 */
namespace GalriDor.Common
{
    public class Structure_FamilyConfiguratorAutoSetting
    {
        public string ConfigName { get; set; }
        public bool RadioBtnDoor { get; set; }
        public bool RadioBtnClickaddGo { get; set; }

        public bool ValidationChxBox { get; set; }

        /// <summary>
        /// This is stored as text, so nothing here parses it or checks its range.
        /// </summary>
        public string DistanceFromFeet { get; set; }
        public string ValidationParam { get; set; }
        public string ParamValue { get; set; }
        public string HostEleType { get; set; }

        /// <summary>
        /// Each flag and string pair below is independent: setting the flag neither fills nor
        /// clears its string.
        /// </summary>
        public bool UpperLeftChxBox { get; set; }
        public string UpperLeft { get; set; }

        public bool UpperRightChxBox { get; set; }
        public string UpperRight { get; set; }

        public bool LeftSideChxBox { get; set; }
        public string LeftSide { get; set; }

        public bool RightSideChxBox { get; set; }
        public string RightSide { get; set; }


        public string FamilyTypeVal1 { get; set; }
        public string FamilyTypeVal2 { get; set; }
        public string FamilyTypeVal3 { get; set; }
        public string FamilyTypeVal4 { get; set; }
        public string FamilyTypeVal5 { get; set; }
        public string FamilyTypeVal6 { get; set; }

        public bool AutoProximityChxbox { get; set; }
        public bool AutoSetMappingChxbox { get; set; }
    }
}

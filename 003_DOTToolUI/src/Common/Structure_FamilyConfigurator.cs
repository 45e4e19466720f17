/*
 * Holds one configuration record as plain read/write properties: a name, two bool flags, a
 * validation flag with two strings, a distance kept as text, a host element type string, four bool
 * and string pairs, and six numbered string values. No member reads or changes another, so
 * properties can be set in any order or left unset. Nothing is checked or converted on the way in
 * or out. With no constructor, unset strings read as null and unset bools as false.
 */
using System.Diagnostics;

namespace GalriDor.Common
{
    /// <summary>
    /// Each property is a bare get/set over its own private field, so a caller can replace the
    /// object's whole state one property at a time.
    /// </summary>
    public class Structure_FamilyConfigurator
    {
        /// <summary>
        /// Every backing field carries this attribute so the debugger's variable windows skip the
        /// fields and show each value once, through its property. Keep it on any new field added
        /// here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string configName;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool radioBtnDoor;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool radioBtnClickaddGo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool validationChxBox;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string distanceFromFeet;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string validationParam;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string paramValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string hostEleType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool upperLeftChxBox;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string upperLeft;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool upperRightChxBox;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string upperRight;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool leftSideChxBox;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string leftSide;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool rightSideChxBox;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string rightSide;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string familyTypeVal1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string familyTypeVal2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string familyTypeVal3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string familyTypeVal4;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string familyTypeVal5;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string familyTypeVal6;

        /// <summary>
        /// Any string, including null or empty, is stored as given. Nothing here checks whether two
        /// records share a name.
        /// </summary>
        public string ConfigName
        {
            get
            {
                return configName;
            }
            set
            {
                configName = value;
            }
        }

        /// <summary>
        /// This flag and RadioBtnClickaddGo are separate fields. Setting one true does not clear
        /// the other, so both can be true or both false unless the caller keeps them exclusive.
        /// </summary>
        public bool RadioBtnDoor
        {
            get
            {
                return radioBtnDoor;
            }
            set
            {
                radioBtnDoor = value;
            }
        }

        public bool RadioBtnClickaddGo
        {
            get
            {
                return radioBtnClickaddGo;
            }
            set
            {
                radioBtnClickaddGo = value;
            }
        }

        /// <summary>
        /// The flag is not tied to ValidationParam or ParamValue. Setting it false leaves both
        /// strings as they were, so readers must check the flag themselves.
        /// </summary>
        public bool ValidationChxBox
        {
            get
            {
                return validationChxBox;
            }
            set
            {
                validationChxBox = value;
            }
        }

        /// <summary>
        /// The distance is held as text, not a number. Non-numeric, empty or null input is kept
        /// unchanged, and any parsing or unit handling is up to the code that reads it.
        /// </summary>
        public string DistanceFromFeet
        {
            get
            {
                return distanceFromFeet;
            }
            set
            {
                distanceFromFeet = value;
            }
        }

        public string ValidationParam
        {
            get
            {
                return validationParam;
            }
            set
            {
                validationParam = value;
            }
        }

        public string ParamValue
        {
            get
            {
                return paramValue;
            }
            set
            {
                paramValue = value;
            }
        }

        /// <summary>
        /// Free text with no check against any known list of types.
        /// </summary>
        public string HostEleType
        {
            get
            {
                return hostEleType;
            }
            set
            {
                hostEleType = value;
            }
        }

        /// <summary>
        /// Each side is stored as a bool beside a string (UpperLeftChxBox with UpperLeft, and
        /// likewise for UpperRight, LeftSide and RightSide). The pairs are not linked, so clearing
        /// a flag keeps its string, and a string may be set while its flag is false.
        /// </summary>
        public bool UpperLeftChxBox
        {
            get
            {
                return upperLeftChxBox;
            }
            set
            {
                upperLeftChxBox = value;
            }
        }

        public string UpperLeft
        {
            get
            {
                return upperLeft;
            }
            set
            {
                upperLeft = value;
            }
        }

        public bool UpperRightChxBox
        {
            get
            {
                return upperRightChxBox;
            }
            set
            {
                upperRightChxBox = value;
            }
        }

        public string UpperRight
        {
            get
            {
                return upperRight;
            }
            set
            {
                upperRight = value;
            }
        }

        public bool LeftSideChxBox
        {
            get
            {
                return leftSideChxBox;
            }
            set
            {
                leftSideChxBox = value;
            }
        }

        public string LeftSide
        {
            get
            {
                return leftSide;
            }
            set
            {
                leftSide = value;
            }
        }

        public bool RightSideChxBox
        {
            get
            {
                return rightSideChxBox;
            }
            set
            {
                rightSideChxBox = value;
            }
        }

        public string RightSide
        {
            get
            {
                return rightSide;
            }
            set
            {
                rightSide = value;
            }
        }

        /// <summary>
        /// The six values are separate properties with no indexer or collection over them. Code
        /// that loops over them must name each one, and adding a seventh needs a new field,
        /// attribute and property.
        /// </summary>
        public string FamilyTypeVal1
        {
            get
            {
                return familyTypeVal1;
            }
            set
            {
                familyTypeVal1 = value;
            }
        }

        public string FamilyTypeVal2
        {
            get
            {
                return familyTypeVal2;
            }
            set
            {
                familyTypeVal2 = value;
            }
        }

        public string FamilyTypeVal3
        {
            get
            {
                return familyTypeVal3;
            }
            set
            {
                familyTypeVal3 = value;
            }
        }

        public string FamilyTypeVal4
        {
            get
            {
                return familyTypeVal4;
            }
            set
            {
                familyTypeVal4 = value;
            }
        }

        public string FamilyTypeVal5
        {
            get
            {
                return familyTypeVal5;
            }
            set
            {
                familyTypeVal5 = value;
            }
        }

        /// <summary>
        /// Last of the six numbered values. Like the others, it stores whatever string it is given
        /// without trimming or copying rules beyond normal string assignment.
        /// </summary>
        public string FamilyTypeVal6
        {
            get
            {
                return familyTypeVal6;
            }
            set
            {
                familyTypeVal6 = value;
            }
        }
    }
}

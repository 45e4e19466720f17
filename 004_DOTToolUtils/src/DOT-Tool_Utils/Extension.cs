namespace DOT_Tool_Utils
{
    namespace Extension
    {
        /// <summary>
        /// A zero-initialised Direction is ZigZag, not None, because None is -1. A field that was
        /// never assigned therefore reads as ZigZag.
        /// </summary>
        public enum Direction
        {
            ZigZag = 0,
            Linear = 1,
            ClickAndGo = 2,
            None = -1,
        }
        public enum HelperButtonAction
        {
            Finish = 0,
            Cancel = 1,
        }
        /// <summary>
        /// The members carry fixed numeric values, so reordering them is harmless, but changing a
        /// number changes which member any stored or cast integer maps to. No member is zero, so
        /// default(HostElementType) is an unnamed value, not None. The names also differ from
        /// SourceElementType (Space vs MEPSpaces, SecurityDevice vs SecurityDevices, sheet vs
        /// Sheets), so converting between the two enums by name does not line up.
        /// </summary>
        public enum HostElementType
        {

            /// <summary>
            /// Space
            /// </summary>
            Space = -2003600,
            /// <summary>
            /// Security device
            /// </summary>
            SecurityDevice = -2008079,
            /// <summary>
            /// Electrical fixture
            /// </summary>
            ElectricalFixture = -2001060,
            /// <summary>
            /// Electrical equipment
            /// </summary>
            ElectricalEquipment = -2001040,
            /// <summary>
            /// Door
            /// </summary>
            Doors = -2000023,
            /// <summary>
            /// Room
            /// </summary>
            Rooms = -2000160,
            /// <summary>
            /// Lighting fixture
            /// </summary>
            LightingFixtures = -2001120,
            /// <summary>
            /// Window
            /// </summary>
            Windows = -2000014,
            /// <summary>
            /// Cable tray
            /// </summary>
            CableTray = -2008130,
            /// <summary>
            /// Cable tray fitting
            /// </summary>
            CableTrayFitting = -2008126,
            /// <summary>
            /// Lighting device
            /// </summary>
            LightingDevices = -2008087,
            /// <summary>
            /// Mechanical equipment
            /// </summary>
            MechanicalEquipment = -2001140,
            /// <summary>
            /// Pipe Accessory
            /// </summary>
            PipeAccessory = -2008055,
            /// <summary>
            /// Plumping fixture
            /// </summary>
            PlumbingFixtures = -2001160,
            /// <summary>
            /// Wall
            /// </summary>
            Walls = -2000011,
            /// <summary>
            /// Duct accessory
            /// </summary>
            DuctAccessory = -2008016,
            /// <summary>
            /// Duct terminal
            /// </summary>
            DuctTerminal = -2008013,
            /// <summary>
            /// Fire alarm device
            /// </summary>
            FireAlarmDevices = -2008085,
            /// <summary>
            /// Generic model
            /// </summary>
            GenericModel = -2000151,
            /// <summary>
            /// Grid
            /// </summary>
            Grids = -2000220,
            /// <summary>
            /// Project information
            /// </summary>
            ProjectInformation = -2003101,
            /// <summary>
            /// Sheet
            /// </summary>
            sheet = -2003100,
            /// <summary>
            /// Site
            /// </summary>
            Site = -2001260,
            /// <summary>
            /// Structural column
            /// </summary>
            StructuralColumns = -2001330,
            /// <summary>
            /// Conduit
            /// </summary>
            Conduit = -2008132,
            /// <summary>
            /// Conduit fitting
            /// </summary>
            ConduitFitting = -2008128,
            /// <summary>
            /// Conduit run
            /// </summary>
            ConduitRun = -2008149,
            /// <summary>
            /// Curves
            /// </summary>
            Curves = -2000041,
            /// <summary>
            /// Datadevices
            /// </summary>            
            DataDevices = -2008083,
            /// <summary>
            /// Communication devices
            /// </summary>
            CommunicationDevices = -2008081,
            /// <summary>
            /// Column
            /// </summary>
            Columns = -2000100,
            /// <summary>
            /// Cabletray run
            /// </summary>
            CableTrayRun = -2008150,
            /// <summary>
            /// Detail component
            /// </summary>
            DetailComponents = -2002000,
            /// <summary>
            /// Generic annotation
            /// </summary>
            GenericAnnotation = -2000150,
            /// <summary>
            /// View
            /// </summary>
            View = -2000279,
            /// <summary>
            /// None is the only small value here and stands for no category. Code that checks for
            /// "unset" must test for -1, because a zero-initialised field holds 0, which matches no
            /// member.
            /// </summary>
            None = -1,

        }
        /// <summary>
        /// Doors, Rooms and Spaces take the same values 0, 1 and 2 as Doors, Rooms and MEPSpaces in
        /// SourceElementType. A cast between the two enums keeps the meaning for these three
        /// members only.
        /// </summary>
        public enum LinkElementType
        {
            /// <summary>
            /// To specify Doors
            /// </summary>
            Doors = 0,
            /// <summary>
            /// To specify Rooms
            /// </summary>
            Rooms = 1,
            /// <summary>
            /// To specify Spaces
            /// </summary>
            Spaces = 2,
        }
        /// <summary>
        /// Selection method
        /// </summary>
        public enum SelectionMethod
        {
            /// <summary>
            /// To set the project selection method
            /// </summary>
            Project = 0,
            /// <summary>
            /// To set the view selection method
            /// </summary>
            View = 1,
            /// <summary>
            /// To set the selection method to manual selection
            /// </summary>
            Selection = 2,
            /// <summary>
            /// No selection method
            /// </summary>
            None = -1,
        }
        /// <summary>
        /// This enum has the same member names as SelectionMethod, but Selection and View swap
        /// values: Selection is 1 here and 2 there, and View is 2 here and 1 there. Casting between
        /// the two enums swaps those choices, so convert them by member.
        /// </summary>
        public enum SelectionType
        {
            /// <summary>
            /// For selecting project
            /// </summary>
            Project = 0,
            /// <summary>
            /// For selection
            /// </summary>
            Selection = 1,
            /// <summary>
            /// For selecting view
            /// </summary>
            View = 2,
            /// <summary>
            /// For no selection
            /// </summary>
            None = -1,
        }
        /// <summary>
        /// Null marks "no sorting" at -1. An unassigned value is 0 and reads as XAscend, so absence
        /// has to be set explicitly.
        /// </summary>
        public enum SortingFilter
        {
            XAscend = 0,
            XDescend = 1,
            YAscend = 2,
            YDescend = 3,
            Null = -1,
        }

        /// <summary>
        /// The numbering here is independent of HostElementType. For example, Doors is 0 here but
        /// -2000023 there, and ElectricalEquipment is 3 here but -2001040 there. Casting one enum's
        /// value to the other therefore gives an unrelated or unnamed member, so any conversion has
        /// to map members explicitly.
        /// </summary>
        public enum SourceElementType
        {
            /// <summary>
            /// To specify Doors
            /// </summary>
            Doors = 0,
            /// <summary>
            /// To specify Rooms
            /// </summary>
            Rooms = 1,
            /// <summary>
            /// To specify MEP spaces
            /// </summary>
            MEPSpaces = 2,
            /// <summary>
            /// To speccify ElectricalEquipment
            /// </summary>
            ElectricalEquipment = 3,
            /// <summary>
            /// To specify ElectricalFixtures
            /// </summary>
            ElectricalFixtures = 4,
            /// <summary>
            /// To specify LightingFixtures
            /// </summary>
            LightingFixtures = 5,
            /// <summary>
            /// To specify SecurityDevices 
            /// </summary>
            SecurityDevices = 6,
            /// <summary>
            /// To specify Windows
            /// </summary>
            Windows = 7,
            /// <summary>
            /// To specify CableTray
            /// </summary>
            CableTray = 8,
            /// <summary>
            /// To specify CableTrayFitting
            /// </summary>
            CableTrayFitting = 9,
            /// <summary>
            /// To specify LightingDevices
            /// </summary>
            LightingDevices = 10,
            /// <summary>
            /// To specify MechanicalEquipment
            /// </summary>
            MechanicalEquipment = 11,
            /// <summary>
            /// To specify PipeAccessory
            /// </summary>
            PipeAccessory = 12,
            /// <summary>
            /// To specify PlumbingFixtures
            /// </summary>
            PlumbingFixtures = 13,
            /// <summary>
            /// To specify Walls
            /// </summary>
            Walls = 14,
            /// <summary>
            /// To specify DuctAccessory
            /// </summary>
            DuctAccessory = 15,
            /// <summary>
            /// To specify DuctTerminal
            /// </summary>
            DuctTerminal = 16,
            /// <summary>
            /// To specify FireAlarmDevices
            /// </summary>
            FireAlarmDevices = 17,
            /// <summary>
            /// To specify GenericModel
            /// </summary>
            GenericModel = 18,
            /// <summary>
            /// To specify Grids
            /// </summary>
            Grids = 19,
            /// <summary>
            /// To specify Project Infomation
            /// </summary>
            ProjectInformation = 20,
            /// <summary>
            /// To specify Sheets
            /// </summary>
            Sheets = 21,
            /// <summary>
            /// To specify Site
            /// </summary>
            Site = 22,
            /// <summary>
            /// To specify StructuarlColumn
            /// </summary>
            StructuralColumns = 23,
            /// <summary>
            /// To specify conduit
            /// </summary>
            Conduit = 24,
            /// <summary>
            /// To specify conduitfitting
            /// </summary>
            ConduitFitting = 25,
            /// <summary>
            /// To specify conduitrun
            /// </summary>
            ConduitRun = 26,
            /// <summary>
            /// To specify Curves
            /// </summary>
            Curves = 27,
            /// <summary>
            /// To specify DataDevices
            /// </summary>
            DataDevices = 28,
            /// <summary>
            /// To specify communication devices
            /// </summary>
            CommunicationDevices = 29,
            /// <summary>
            /// To specify columns
            /// </summary>
            Columns = 30,
            /// <summary>
            /// To selcect cabletray run
            /// </summary>
            CableTrayRun = 31,
            /// <summary>
            /// To specify detail components
            /// </summary>
            DetailComponents = 32,
            /// <summary>
            /// To specify generic annotation
            /// </summary>
            GenericAnnotation = 33,
            /// <summary>
            /// To specify View 
            /// </summary>
            View = 34,
            /// <summary>
            /// ViewPlans has no counterpart in HostElementType. Any mapping from this enum must
            /// handle it separately.
            /// </summary>
            ViewPlans = 35,
        }
        /// <summary>
        /// Link is 0, so a value that was never set reads as Link rather than Host.
        /// </summary>
        public enum SourceModelType
        {
            Link = 0,
            Host = 1,
        }
    }
}

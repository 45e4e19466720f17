/*
 * Maps the tool's HostElementType values to Revit category display names and derives lookups and
 * lists from that one map. Conversions cast HostElementType straight to BuiltInCategory or int, so
 * each enum value is used as the category id it holds. Lists come out in the dictionary's
 * enumeration order.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using DOT_Tool_Utils.Extension;

namespace DOT_Tool_Utils
{
    /// <summary>
    /// The tool's categories (Extension.HostElementType) under the names Revit gives them
    /// </summary>
    public static class ConstantData
    {
        /// <summary>
        /// These names are referenced both in the map and in the GetFamilyInstanceCategory
        /// exclusions, so the two always agree.
        /// </summary>
        public const string Grids = "Grids";
        public const string Sheets = "Sheets";
        public const string Views = "Views";
        public const string ProjectInformation = "Project Information";
        public const string Room = "Rooms";
        public const string Space = "Spaces";
        public const string SecurityDevice = "Security Devices";
        public const string ElectricalFixture = "Electrical Fixtures";
        public const string ElectricalEquipment = "Electrical Equipment";

        /// <summary>
        /// Keys must be unique: a repeated key makes the initializer throw when the class is first
        /// used. GetCategoryId returns the first key whose value matches, so a repeated name would
        /// hide the later key.
        /// </summary>
        private static readonly Dictionary<HostElementType, string> categoryNames = new Dictionary<HostElementType, string>
        {
            { HostElementType.Space, Space },
            { HostElementType.SecurityDevice, SecurityDevice },
            { HostElementType.ElectricalFixture, ElectricalFixture },
            { HostElementType.ElectricalEquipment, ElectricalEquipment },
            { HostElementType.Doors, "Doors" },
            { HostElementType.Rooms, Room },
            { HostElementType.LightingFixtures, "Lighting Fixtures" },
            { HostElementType.Windows, "Windows" },
            { HostElementType.CableTray, "Cable Trays" },
            { HostElementType.CableTrayFitting, "Cable Tray Fittings" },
            { HostElementType.LightingDevices, "Lighting Devices" },
            { HostElementType.MechanicalEquipment, "Mechanical Equipment" },
            { HostElementType.PipeAccessory, "Pipe Accessories" },
            { HostElementType.PlumbingFixtures, "Plumbing Fixtures" },
            { HostElementType.Walls, "Walls" },
            { HostElementType.DuctAccessory, "Duct Accessories" },
            { HostElementType.DuctTerminal, "Air Terminals" },
            { HostElementType.FireAlarmDevices, "Fire Alarm Devices" },
            { HostElementType.GenericModel, "Generic Models" },
            { HostElementType.Grids, Grids },
            { HostElementType.ProjectInformation, ProjectInformation },
            { HostElementType.sheet, Sheets },
            { HostElementType.Site, "Site" },
            { HostElementType.StructuralColumns, "Structural Columns" },
            { HostElementType.Conduit, "Conduits" },
            { HostElementType.ConduitFitting, "Conduit Fittings" },
            { HostElementType.ConduitRun, "Conduit Runs" },
            { HostElementType.Curves, "Curves" },
            { HostElementType.DataDevices, "Data Devices" },
            { HostElementType.CommunicationDevices, "Communication Devices" },
            { HostElementType.Columns, "Columns" },
            { HostElementType.CableTrayRun, "Cable Tray Runs" },
            { HostElementType.DetailComponents, "Detail Items" },
            { HostElementType.GenericAnnotation, "Generic Annotations" },
            { HostElementType.View, Views },
        };

        /// <summary>
        /// Entries must match map values exactly to be removed in GetFamilyInstanceCategory;
        /// "Walls" here is the same text as the Walls entry.
        /// </summary>
        private static readonly List<string> systemCategories = new List<string> { Room, Space, "Cable Trays", "Walls", "Conduits", "Conduit Runs", "Curves", "Cable Tray Runs" };

        public static List<BuiltInCategory> GetAllBuiltInCategory() => categoryNames.Keys.Select(c => (BuiltInCategory)c).ToList();

        /// <summary>
        /// Indexing throws KeyNotFoundException for a category not in the map.
        /// </summary>
        public static string GetQualifiedCategoryName(BuiltInCategory category) => categoryNames[(HostElementType)category];

        /// <summary>
        /// Reverse lookup by scanning values, case-sensitive: "Doors" gives
        /// (int)HostElementType.Doors, while "Stairs" gives -1 through DefaultIfEmpty.
        /// </summary>
        public static int GetCategoryId(string categoryName) => categoryNames.Where(c => c.Value == categoryName).Select(c => (int)c.Key).DefaultIfEmpty(-1).First();

        public static List<string> GetAllCategories() => categoryNames.Values.ToList();

        /// <summary>
        /// Returns every map name minus systemCategories and the four non-instance names: "Doors"
        /// stays, while "Walls" and "Grids" are removed.
        /// </summary>
        public static List<string> GetFamilyInstanceCategory() => categoryNames.Values.Except(systemCategories).Except(new[] { Grids, Sheets, Views, ProjectInformation }).ToList();

        /// <summary>
        /// Returns the shared static list itself, so changes made through it also change what
        /// GetFamilyInstanceCategory removes.
        /// </summary>
        public static List<string> GetSystemInstanceList() => systemCategories;
    }
}

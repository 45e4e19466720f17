/*
 * Enums name push-button commands, orientations and selected categories; the first two use -1 for
 * no value.
 */
namespace GalriDor.Common
{
    public enum DOT_PushButton
    {
        ProximityParameterMapper,
        ManualMapperSettings,
        ParameterSetter,
        RenumberParameter,
        FamilyConfigurator,
        None = -1,
        /// <summary>
        /// After None = -1 an implicit value would be 0 and clash with ProximityParameterMapper, so
        /// 5 follows FamilyConfigurator's 4.
        /// </summary>
        HostModelMapper = 5
    }

    public enum Orientation
    {
        UnitX,
        UnitXNegate,
        UnitY,
        UnitYNegate,
        NonUnit,
        none = -1
    }

    public enum SelectedCategory
    {
        FamilyInstance,
        SystemInstance,
        Sheets,
        ProjectInformation,
        Views,
        Grids,
    }
}

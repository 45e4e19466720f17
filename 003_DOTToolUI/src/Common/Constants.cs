namespace GalriDor.Common
{
    public static class Constants
    {
        public const string c_ELEMENT_ADDITION_UPDATER_GUID = "a5f3e807-248e-4ab5-b993-2eb47176f4cf";
        public const string Colon = ":";
    }
}

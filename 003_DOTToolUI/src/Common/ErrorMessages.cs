namespace GalriDor.Common
{
    public static class ErrorMessages
    {
        public const string WARNING_MESSAGE = "Warning";
    }
}

namespace GalriDor.Externalevent
{
    public static class CommonMessages
    {
        /// <summary>
        /// One shared text constant, so every use of this label shows the same wording.
        /// </summary>
        public const string APPLICATION_CRASH_MESSAGE = "DOT-Tool";
    }
}

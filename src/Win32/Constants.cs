namespace TeachMe.Application.Win32
{
    /// <summary>
    /// Modifier flags of RegisterHotKey, and the error CreateMutex leaves for a name in use.
    /// </summary>
    internal static class Constants
    {
        public const int MOD_ALT = 0x0001;
        public const int MOD_CONTROL = 0x0002;
        public const int MOD_SHIFT = 0x0004;
        public const int MOD_WIN = 0x0008;
        public const int ERROR_ALREADY_EXISTS = 183;
    }
}

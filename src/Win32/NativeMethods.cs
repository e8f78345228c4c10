/*
 * Platform calls the program makes into kernel32 and user32: global atoms, a named mutex, hot key
 * registration and a system parameter query, with the SystemParametersInfo action that asks
 * whether a screen saver runs.
 */
using System;
using System.Runtime.InteropServices;

namespace TeachMe.Application.Win32
{
    /// <summary>
    /// Library names are given without ".dll": Mono's configuration maps "kernel32.dll" into the
    /// runtime itself, while "kernel32" and "user32" reach libkernel32.so and libuser32.so.
    /// </summary>
    internal static class NativeMethods
    {
        public const uint SPI_GETSCREENSAVERRUNNING = 0x0072;

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        public static extern ushort GlobalAddAtom(string lpString);

        [DllImport("kernel32")]
        public static extern ushort GlobalDeleteAtom(ushort nAtom);

        /// <summary>
        /// SetLastError lets the caller read the error left by this call, such as
        /// ERROR_ALREADY_EXISTS from Constants when the name is already in use.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr CreateMutex(IntPtr lpMutexAttributes, [MarshalAs(UnmanagedType.Bool)] bool bInitialOwner, string lpName);

        /// <summary>
        /// fsModifiers takes the MOD_ flags from Constants combined with a bitwise or.
        /// </summary>
        [DllImport("user32")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// The answer comes back through pvParam, which is passed by reference.
        /// </summary>
        [DllImport("user32")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, ref bool pvParam, uint fWinIni);
    }
}

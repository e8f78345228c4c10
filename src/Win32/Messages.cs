namespace TeachMe.Application.Win32
{
    /// <summary>
    /// Win32 mouse message ids, as the mouse hook hands them to the message handler.
    /// </summary>
    public enum Messages
    {
        WM_MOUSEFIRST = 0x0200,
        WM_MOUSEMOVE = WM_MOUSEFIRST,
        WM_LBUTTONDOWN = 0x0201,
        WM_LBUTTONUP = 0x0202,
        WM_LBUTTONDBLCLK = 0x0203,
        WM_RBUTTONDOWN = 0x0204,
        WM_RBUTTONUP = 0x0205,
        WM_RBUTTONDBLCLK = 0x0206,
        WM_MBUTTONDOWN = 0x0207,
        WM_MBUTTONUP = 0x0208,
        WM_MBUTTONDBLCLK = 0x0209,
        WM_MOUSEWHEEL = 0x020A,
        WM_MOUSELAST = WM_MOUSEWHEEL,
        WM_MOUSELEAVE = 0x02A3
    }
}

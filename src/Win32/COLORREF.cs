/*
 * Sequential four-byte color struct built from a Color plus a separate alpha byte; field order R,
 * G, B, A fixes the memory layout.
 */
using System.Runtime.InteropServices;
using System.Drawing;

namespace TeachMe.Application.Win32
{
    [StructLayout(LayoutKind.Sequential)]
    public struct COLORREF
    {
        internal byte R;
        internal byte G;
        internal byte B;
        internal byte A;

        public static COLORREF FromColor(Color color, byte alpha)
        {
            return new COLORREF {R = color.R, G = color.G, B = color.B, A = alpha};
        }
    }
}

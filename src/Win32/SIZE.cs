/*
 * Two 32-bit integers, width then height, kept in that order in memory by sequential layout.
 */
using System;
using System.Runtime.InteropServices;

namespace TeachMe.Application.Win32
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SIZE
    {
        public Int32 Width;
        public Int32 Height;

        public SIZE(Int32 width, Int32 height)
        {
            Width = width;
            Height = height;
        }
    }
}

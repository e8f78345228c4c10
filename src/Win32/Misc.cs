/*
 * Low 16 bits as a signed short: 0x0001FFFF gives -1.
 */
namespace TeachMe.Application.Win32
{
    internal static class Misc
    {
        public static short LoWord(uint value)
        {
            return (short)(value & 0xFFFFu);
        }
    }
}

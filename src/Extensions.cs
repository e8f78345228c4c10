using System;

namespace TeachMe.Application
{
    public static class Extensions
    {
        /// <summary>
        /// Throws when the value is not a member of its enum.
        /// </summary>
        public static void CheckValue<T>(T value) where T : struct
        {
            if (!Enum.IsDefined(typeof(T), value))
            {
                throw new ArgumentOutOfRangeException("value", value, null);
            }
        }
    }
}

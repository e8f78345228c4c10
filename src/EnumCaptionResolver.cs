/*
 * Maps enum values to the localized captions shown in the interface. Priorities map one-to-one
 * onto resource strings. Text directions are described either with a dictionary's language names
 * or with the generic column names, and both take the same order-swapping approach.
 */
using System;
using TeachMe.Application.Data;
using TeachMe.Application.Properties;

namespace TeachMe.Application
{
    public static class EnumCaptionResolver
    {
        public static string Translate(Priority priority)
        {
            // Checks the value before the switch; any value with no case below still throws
            // ArgumentOutOfRangeException.
            Extensions.CheckValue(priority);
            switch (priority)
            {
                case Priority.VeryLow:
                    return Resources.VeryLowPriority;
                case Priority.Low:
                    return Resources.LowPriority;
                case Priority.Normal:
                    return Resources.NormalPriority;
                case Priority.High:
                    return Resources.HighPriority;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static string Translate(Dictionary dictionary, EntryTextDirection direction)
        {
            var fromCode = dictionary.Entries.From;
            var toCode = dictionary.Entries.To;

            // Language codes are resolved through the shared Languages list to get their localized
            // names.
            var from = Singleton<Languages>.Instance.GetByCode(fromCode);
            var to = Singleton<Languages>.Instance.GetByCode(toCode);

            // An unknown code is shown as the raw code itself instead of failing.
            var fromLanguage = from != null ? from.Localized : fromCode;
            var toLanguage = to != null ? to.Localized : toCode;

            switch (direction)
            {
                case EntryTextDirection.FromTo:
                    return string.Format(Resources.OneDirection, fromLanguage, toLanguage);
                case EntryTextDirection.ToFrom:
                    // ToFrom reuses the one-direction format with the two languages swapped, so
                    // the format string needs only one shape.
                    return string.Format(Resources.OneDirection, toLanguage, fromLanguage);
                case EntryTextDirection.Both:
                    return string.Format(Resources.BothDirections, fromLanguage, toLanguage);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Same direction captions as the dictionary overload, but with the From and To column
        /// captions in place of language names.
        /// </summary>
        public static string Translate(EntryTextDirection direction)
        {
            switch (direction)
            {
                case EntryTextDirection.FromTo:
                    return string.Format(Resources.OneDirection, Resources.FromColumn, Resources.ToColumn);
                case EntryTextDirection.ToFrom:
                    return string.Format(Resources.OneDirection, Resources.ToColumn, Resources.FromColumn);
                case EntryTextDirection.Both:
                    return string.Format(Resources.BothDirections, Resources.FromColumn, Resources.ToColumn);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}

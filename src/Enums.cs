/*
 * Declares the enums shared by the data, drawing and application namespaces; most are plain
 * ordered lists, and two are bit flag sets.
 */
using System;

namespace TeachMe.Application.Data
{
    public enum Priority { Unknown, VeryLow, Low, Normal, High }
}

namespace TeachMe.Application.Drawing
{
    public enum ButtonState { Normal, Hover, Pressed, Down }
}

namespace TeachMe.Application.Enums
{
    public enum FontSize { Default, Medium, Large }
}

namespace TeachMe.Application
{
    public enum EntryTextDirection { Unknown, FromTo, ToFrom, Both }

    /// <summary>
    /// Direct and Invert share the values 0 and 1 with FromTo and ToFrom, so they compare equal to
    /// them.
    /// </summary>
    public enum RealEntryTextDirection { FromTo, ToFrom, Direct = FromTo, Invert = ToFrom }

    /// <summary>
    /// Unknown is 0 and the rest follow, so Close is 1 and High is 5. VeryLow to High keep the
    /// order of Priority, shifted up by one.
    /// </summary>
    public enum EntryButtonType { Unknown = 0, Close, VeryLow, Low, Normal, High }

    public enum HotkeyType { CreateEntry, DisplayEntry, Suspend, TurboMode, Exit }

    public enum EditedItemState { Normal, New, Deleted }

    public enum ContextMenuType { Tray, Entry }

    public enum ContextMenuActionType
    {
        Options, ManageDictionaries, DownloadDictionaries, CreateEntry, TurboMode, Suspend,
        MaxEntriesNumbers, About, Exit, CopyEntry, EditEntry, RemoveEntry, ChangeDirection,
        EditDictionary, DisableDictionary, DisplayEntry, CloseEntry, CloseEntries
    }

    public enum Interval { Never, Daily, Weekly }

    public enum NewEntryMode { Interval, OnDemand, Persistent }

    public enum EntryRevealReason { Immediate, Click, Interval }

    public enum RegionType { Top, Middle, Bottom, WorkingArea, Left, Right, ProgressArea }

    public enum EntryTextType { From, To, Example }

    public enum WindowEdge { TopLeft, TopRight, BottomLeft, BottomRight }

    public enum ImageExtendMode { Stretch, Multiply }

    public enum EntryEventType { None, Enter, Leave }

    public enum EntryButtonEventType { Enter, Leave }

    /// <summary>
    /// Bit flags, so one value can mark several edited fields at once, e.g. Enabled | Priority = 5.
    /// </summary>
    [Flags]
    public enum EditedDictionaryValueType { None = 0, Enabled = 1, Direction = 2, Priority = 4 }

    /// <summary>
    /// Each field has its own bit, e.g. From | Example = 5.
    /// </summary>
    [Flags]
    public enum EditedDescriptorValueType { None = 0, From = 1, To = 2, Example = 4, Priority = 8 }

    public enum ButtonImageType { Normal, Hover, Pressed, Down }

    public enum ProgressAlign { Top, Bottom }

    public enum DisplayedEntryPhase { Zombie, Counting, Revelead }
}

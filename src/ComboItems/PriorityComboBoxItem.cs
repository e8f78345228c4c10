using TeachMe.Application.Data;

namespace TeachMe.Application.ComboItems
{
    /// <summary>
    /// combo box item for Priority values - properly initialized
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(Forms.DictionariesManagerForm.ComboItemConverter))]
    public class PriorityComboBoxItem : ComboBoxItem<Priority>
    {
        /// <summary>
        /// Caption is the translated name of the enum value.
        /// </summary>
        public PriorityComboBoxItem(Priority item)
            : base(item, EnumCaptionResolver.Translate(item))
        {
        }
    }
}

/*
 * Combo item for one text direction, captioned by EnumCaptionResolver.Translate and converted
 * through the type converter nested in DictionariesManagerForm.
 */
using TeachMe.Application.Data;

namespace TeachMe.Application.ComboItems
{
  [System.ComponentModel.TypeConverter(typeof(Forms.DictionariesManagerForm.ComboItemConverter))]
  public class DirectionComboBoxItem : ComboBoxItem<EntryTextDirection>
  {
    #region Constructors
    
    public DirectionComboBoxItem(EntryTextDirection item) : base(item, EnumCaptionResolver.Translate(item)) { }
    
    #endregion

  } // DirectionComboBoxItem
}

/*
 * Pairs any value with a changeable selection flag. The value is fixed at construction, and its
 * text is the display text.
 */
namespace TeachMe.Application
{
    public class SelectedItem
    {
        public bool Selected { get; set; }
        private readonly object _value;
        public object Value { get { return _value; } }

        public SelectedItem(object item, bool selected)
        {
            _value = item;
            Selected = selected;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}

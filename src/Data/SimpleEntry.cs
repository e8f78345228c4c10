/*
 * Holds one word pair with an example sentence. Its edited state is always reported as Normal.
 */
namespace TeachMe.Application.Data
{
    public class SimpleEntry : IEditedItem
    {
        public string From { get; set; }
        public string To { get; set; }
        public string Example { get; set; }

        /// <summary>
        /// Leaves From, To and Example null.
        /// </summary>
        public SimpleEntry()
        {
        }

        public SimpleEntry(string from, string to, string example)
        {
            From = from;
            To = to;
            Example = example;
        }

        public EditedItemState State
        {
            // Fixed value; no edit tracking is kept for these entries.
            get { return EditedItemState.Normal; }
        }
    }
}

/*
 * Lets an edited object report its edit state through State.
 */
namespace TeachMe.Application
{
    public interface IEditedItem
    {
        EditedItemState State { get; }
    }
}

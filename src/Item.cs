/*
 * Read-only pair of two values, set through the constructor; ITranslationProvider uses it for
 * language directions.
 */
namespace TeachMe.Application
{
    public class Item<T1, T2>
    {
        public Item(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; private set; }

        public T2 Second { get; private set; }
    }
}

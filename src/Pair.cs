/*
 * A mutable key-value holder whose text form is only the value's ToString, so the key never
 * appears when a pair is shown as text.
 */
namespace TeachMe.Application
{
	public class Pair<T, TK>
	{
		public Pair()
		{
		}

		public Pair(T key, TK value)
		{
			Key = key;
			Value = value;
		}

		public T Key { get; set; }
		public TK Value { get; set; }

		public override string ToString()
		{
			return Value.ToString();
		}
	}
}

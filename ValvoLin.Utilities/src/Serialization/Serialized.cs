namespace ValvoLin.Utilities.Serialization
{
	/// <summary>
	/// Wraps a single value so it goes out as a JSON object, e.g. {"Value":123}.
	/// </summary>
	public class Serialized<T>
	{
		public T Value
		{
			get;
			set;
		}

		public Serialized(T value)
		{
			Value = value;
		}
	}
}

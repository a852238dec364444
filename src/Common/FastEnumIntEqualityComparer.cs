using System.Collections.Generic;

namespace Common
{
	/// <summary>
	/// Compares enum keys by value without boxing them, for any enum (the generic form of
	/// GameStateTypeComparer and its siblings). The runtime's default comparer for an enum already
	/// compares the underlying values without boxing.
	/// </summary>
	public class FastEnumIntEqualityComparer<TEnum> : IEqualityComparer<TEnum> where TEnum : struct
	{
		public bool Equals(TEnum x, TEnum y)
		{
			return EqualityComparer<TEnum>.Default.Equals(x, y);
		}

		public int GetHashCode(TEnum obj)
		{
			return EqualityComparer<TEnum>.Default.GetHashCode(obj);
		}
	}
}

/*
 * A serializable two-field value pair whose ==, Equals and GetHashCode all go through each element
 * type's default equality comparer, so equal pairs hash alike and can serve as dictionary keys.
 * TupleExtensions adds Min and Max for pairs whose two elements share a comparable type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.Collections;

[System.Serializable]
public struct Tuple<T1, T2> : IEquatable<Tuple<T1, T2>>
{
	public T1 first;
	public T2 second;

	/// <summary>
	/// Held as the non-generic IEqualityComparer, so its methods take object arguments and
	/// value-type elements are boxed on each call.
	/// </summary>
	private static readonly IEqualityComparer Item1Comparer = EqualityComparer<T1>.Default;
	private static readonly IEqualityComparer Item2Comparer = EqualityComparer<T2>.Default;

	public Tuple( T1 first, T2 second )
	{
		this.first = first;
		this.second = second;
	}

	public override string ToString()
	{
		return string.Format( "<{0}, {1}>", first, second );
	}

	public static bool operator ==( Tuple<T1, T2> a, Tuple<T1, T2> b )
	{
		if ( IsNull( a ) && !IsNull( b ) )
		{
			return false;
		}
		if ( !IsNull( a ) && IsNull( b ) )
		{
			return false;
		}
		if ( IsNull( a ) && IsNull( b ) )
		{
			return true;
		}

		// Like Equals, this compares through the default comparers, so a null element is equal
		// only to null.
		return Item1Comparer.Equals( a.first, b.first ) && Item2Comparer.Equals( a.second, b.second );
	}

	public static bool operator !=( Tuple<T1, T2> a, Tuple<T1, T2> b )
	{
		return !( a == b );
	}

	public override int GetHashCode()
	{
		int hash = 17;
		// Example with hashes 1 and 2: (17*23+1)*23+2 = 9018. A null element hashes as 0.
		hash = hash * 23 + Item1Comparer.GetHashCode( first );
		hash = hash * 23 + Item2Comparer.GetHashCode( second );
		return hash;
	}

	public bool Equals( Tuple<T1, T2> other )
	{
		if ( object.ReferenceEquals( other, null ) ) return false;
		return Item1Comparer.Equals( first, other.first )
			&& Item2Comparer.Equals( second, other.second );
	}

	static bool IsNull( object obj )
	{
		return object.ReferenceEquals( obj, null );
	}
}

public static class TupleExtensions
{
	/// <summary>
	/// On a tie CompareTo gives 0, so second is returned; for example (3, 3) yields second.
	/// </summary>
	public static T1 Min<T1> ( this Tuple<T1, T1> t )
		where T1 : IComparable<T1>
	{
		if ( t.first.CompareTo( t.second ) < 0 )
		{
			return t.first;
		}
		return t.second;
	}
	/// <summary>
	/// Ties also yield second here, since only a strictly greater first wins.
	/// </summary>
	public static T1 Max<T1>( this Tuple<T1, T1> t )
		where T1 : IComparable<T1>
	{
		if ( t.first.CompareTo( t.second ) > 0 )
		{
			return t.first;
		}
		return t.second;
	}
}

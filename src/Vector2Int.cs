using System;
using UnityEngine;

/// <summary>
/// Stripped down version of Unity's native Vector3Int (2016)
/// Data container that works better for grid-based math/movement
/// </summary>
[System.Serializable]
public struct Vector2Int
{
	public int x;
	public int z;

	public Vector2Int( int newX, int newZ )
	{
		x = newX;
		z = newZ;
	}

	public static Vector2Int operator +( Vector2Int a, Vector2Int b )
	{
		// a is a copy passed by value, so changing it leaves the caller's value untouched.
		a.x += b.x;
		a.z += b.z;
		return a;
	}
}

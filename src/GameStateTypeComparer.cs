/*
 * Equality comparer for GameStateType keys that compares values directly and hashes through the
 * enum.
 */
using Briralio;
using System.Collections.Generic;
public class GameStateTypeComparer : IEqualityComparer<GameStateType> 
{	
	public bool Equals (GameStateType e1, GameStateType e2) 
	{
		return e1 == e2;
	}
	public int GetHashCode(GameStateType e) 
	{
		return e.GetHashCode();
	}
}

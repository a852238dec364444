/*
 * Equality comparer for GameMode keys that compares values directly and hashes through the enum.
 */
using Briralio;
using System.Collections.Generic;
public class GameModeComparer : IEqualityComparer<GameMode> 
{	
	public bool Equals (GameMode e1, GameMode e2) 
	{
		return e1 == e2;
	}
	public int GetHashCode(GameMode e) 
	{
		return e.GetHashCode();
	}
}

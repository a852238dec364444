/*
 * Extends IComparable<IRankable>, so implementers expose a name and points and also define how
 * they are ordered.
 */
using System;
using UnityEngine;

public interface IRankable : IComparable<IRankable> {
	string Name { get; }
	int Points { get; }
}

/*
 * Declares one parameterless method, FireEvent, that implementing types must provide.
 */
using UnityEngine;

public interface IEventRelayer {
	void FireEvent();
}

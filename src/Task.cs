/*
 * Declares Task as a parameterless void delegate, which any method of that shape can fill.
 */
using UnityEngine;

public delegate void Task();

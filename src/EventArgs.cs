/*
 * Wraps a single typed value as event data; the value can be replaced later through SetValue.
 */
using System;

[Serializable]
public class EventArgs<T> : EventArgs
{

    public EventArgs()
    {
    }

    public EventArgs( T value )
    {
        Value = value;
    }

    public void SetValue( T newValue )
    {
        Value = newValue;
    }

    public T Value { get; private set; }
}

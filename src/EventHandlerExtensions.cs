/*
 * Raises EventHandler delegates only when they have subscribers, and returns whether anything was
 * invoked, so callers can fire events without a null check. The shorter overloads fill in a null
 * sender and empty arguments.
 */
using System;

public static class EventHandlerExtensions
{
    public static bool Fire( this EventHandler eh, object sender, EventArgs args )
    {
        if ( eh != null )
        {
            eh( sender, args );
            return true;
        }
        return false;
    }

    public static bool Fire<T>( this EventHandler<T> eh, object sender, T args )
        where T : EventArgs
    {
        if ( eh != null )
        {
            eh( sender, args );
            return true;
        }
        return false;
    }

    /// <summary>
    /// Passes a null sender, so handlers reached through this overload cannot tell who raised the
    /// event.
    /// </summary>
    public static bool Fire( this EventHandler eh, EventArgs args )
    {
        return Fire( eh, default(object), args );
    }

    public static bool Fire<T>( this EventHandler<T> eh, T args )
        where T : EventArgs
    {
        return Fire( eh, default(object), args );
    }

    public static bool Fire( this EventHandler eh )
    {
        return Fire( eh, EventArgs.Empty );
    }
}

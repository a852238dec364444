using System;
using UnityEngine;
using System.Collections.Concurrent;

/// <summary>
/// The return value of HandleEvent is decided by implementers. Nothing here defines what true
/// means.
/// </summary>
public interface IEventListener {
	bool HandleEvent(IEvent e);
}

public interface IEventListener<T> : IEventListener where T : IEvent {
	bool HandleEvent(T e);

}

/// <summary>
/// Events are IComparable so they can be ordered in a queue. IterateQueueID changes the part of the
/// ID that gives queue position.
/// </summary>
public interface IEvent : System.IComparable<IEvent> {
	string m_Name { get; }
	int EventID { get; }
	Type m_Type { get; }
	object Sender { get; }
	/// <summary>
	/// Gets the dispatch time.
	/// </summary>
	/// <value>The dispatch time.</value>
	float DispatchTime { get; }
	/// <summary>
	/// Iterates the last item in the ID tuple, depicting queue order.
	/// </summary>
	void IterateQueueID();
	void UpdateTime(float t);
	void Triggered();
}

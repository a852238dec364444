using System;
using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Global event bus. Listeners and the queue are static, so events can be queued before this
	/// singleton is created (GameManager queues LanguageChangeEvent before SceneSetup inits it).
	/// Queued events go out in order once their delay has passed, driven each frame by the running
	/// GameInstance in unscaled time; raised events go out at once. Listeners are called for the
	/// exact type they registered with.
	/// </summary>
	public class EventManager : Singleton<EventManager>
	{
		private const string LOG_TAG = "Event Manager";

		private static Dictionary<Type, Delegate> listenerLookup = new Dictionary<Type, Delegate>();
		private static Dictionary<Type, Action<GameEvent>> dispatcherLookup = new Dictionary<Type, Action<GameEvent>>();
		private static List<GameEvent> eventQueue = new List<GameEvent>();

		#region Listeners
		public static void AddGlobalListener<T>(Action<T> handler) where T : GameEvent
		{
			Delegate handlers;
			listenerLookup.TryGetValue(typeof(T), out handlers);
			listenerLookup[typeof(T)] = Delegate.Combine(handlers, handler);

			if(!dispatcherLookup.ContainsKey(typeof(T)))
				dispatcherLookup.Add(typeof(T), Dispatch<T>);
		}

		public static void RemoveGlobalListener<T>(Action<T> handler) where T : GameEvent
		{
			Delegate handlers;
			if(!listenerLookup.TryGetValue(typeof(T), out handlers))
				return;

			handlers = Delegate.Remove(handlers, handler);
			if(handlers == null)
				listenerLookup.Remove(typeof(T));
			else
				listenerLookup[typeof(T)] = handlers;
		}
		#endregion

		#region Sending
		public static void QueueGlobalEvent<T>(T e) where T : GameEvent
		{
			e.IterateQueueID();

			int index = eventQueue.Count;
			while(index > 0 && eventQueue[index - 1].CompareTo(e) > 0)
				index--;

			eventQueue.Insert(index, e);
		}

		public static void RaiseGlobalEvent(GameEvent e, bool shouldLog = false)
		{
			if(shouldLog)
				Debug.unityLogger.Log(LOG_TAG, "Raised " + e.m_Name);

			Send(e);
		}

		/// <summary>
		/// Counts down the queued events and sends the ones that are due. Events queued by a
		/// listener with no delay go out in the same pass.
		/// </summary>
		public static void m_Update(float deltaTime)
		{
			for(int i = 0; i < eventQueue.Count; i++)
				eventQueue[i].UpdateTime(deltaTime);

			while(eventQueue.Count > 0 && eventQueue[0].DispatchTime <= 0f)
			{
				GameEvent e = eventQueue[0];
				eventQueue.RemoveAt(0);

				Send(e);
			}
		}

		private static void Send(GameEvent e)
		{
			e.Triggered();

			Action<GameEvent> dispatcher;
			if(dispatcherLookup.TryGetValue(e.GetType(), out dispatcher))
				dispatcher(e);
		}

		private static void Dispatch<T>(GameEvent e) where T : GameEvent
		{
			Delegate handlers;
			if(listenerLookup.TryGetValue(typeof(T), out handlers))
				((Action<T>)handlers)((T)e);
		}
		#endregion
	}
}

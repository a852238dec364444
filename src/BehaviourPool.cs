/*
 * Recycles Behaviour instances through a stack: Store pushes a finished instance, and New pops the
 * most recent one or, when the stack is empty, clones a randomly chosen template. Popped instances
 * are reset through IResetable.Reset and then the reset action, while fresh clones get only the
 * one-time init action. The stack and templates exist only after the four-argument constructor
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BehaviourPool<T> where T : Behaviour
{
	private const string LOG_TAG = "ObjectPool<{0}>";

	private const string LOG_MESSAGE = "Setting up an object pool...";

	private T[] behaviourTemplates;

	private Stack<T> m_objectStack;

	private Action<T> m_resetAction;

	private Action<T> m_onetimeInitAction;

	private static ILogger m_Logger = new UnityEngine.Logger(Debug.unityLogger);

	private string GetLogTag
	{
		get
		{
			return string.Format(BehaviourPool<T>.LOG_TAG, typeof(T).Name);
		}
	}

	private static bool ShouldLog
	{
		get
		{
			return BehaviourPool<T>.m_Logger.logEnabled;
		}
	}

	public BehaviourPool()
	{
	}

	public BehaviourPool(int initialBufferSize, Action<T> ResetAction, Action<T> InitAction, params T[] ts) : this()
	{
		if (BehaviourPool<T>.ShouldLog)
		{
			BehaviourPool<T>.m_Logger.Log(this.GetLogTag, BehaviourPool<T>.LOG_MESSAGE);
		}
		this.m_objectStack = new Stack<T>(initialBufferSize);
		this.m_resetAction = ResetAction;
		this.m_onetimeInitAction = InitAction;
		this.behaviourTemplates = ts;
	}

	public T New()
	{
		if (this.m_objectStack.Count > 0)
		{
			T recycled = this.m_objectStack.Pop();
			if (recycled is IResetable)
			{
				(recycled as IResetable).Reset();
			}
			if (this.m_resetAction != null)
			{
				this.m_resetAction(recycled);
			}
			return recycled;
		}
		// Random.Range on ints excludes its upper bound, so with three templates the index is 0, 1
		// or 2, each equally likely.
		T fresh = UnityEngine.Object.Instantiate<T>(this.behaviourTemplates[UnityEngine.Random.Range(0, this.behaviourTemplates.Length)]);
		if (this.m_onetimeInitAction != null)
		{
			this.m_onetimeInitAction(fresh);
		}
		return fresh;
	}

	public void Store(T obj)
	{
		this.m_objectStack.Push(obj);
	}

	public bool Contains(T b)
	{
		return this.m_objectStack.Contains(b);
	}

	public int Count
	{
		get
		{
			return this.m_objectStack.Count;
		}
	}
}

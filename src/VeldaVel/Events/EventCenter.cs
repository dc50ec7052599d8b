/*
 * Maps keys to per-key delegate lists, so handlers can be bound, unbound and invoked with loose
 * object arguments. EventCenter creates a key's list the first time the key is looked up. Dispatch
 * returns false for a key it has never seen and true once the list has a delegate. Each list logs
 * a handler's exception instead of passing it on.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace VeldaVel.Events
{
	internal class EventDispatcherList
	{
		/// <summary>
		/// Starts as a no-op delegate, so combining and invoking have a base even before any
		/// handler is bound.
		/// </summary>
		private EventDelegate handlersWrap_ = NullEvent;

		public event EventDelegate handlers
		{
			add
			{
				EventDelegate current = handlersWrap_;
				EventDelegate original;
				// Compare-and-swap loop: it rebuilds the delegate from the value last read and
				// retries if another thread replaced the field in the meantime, so concurrent
				// binds are not lost.
				do
				{
					original = current;
					current = Interlocked.CompareExchange(ref handlersWrap_
						, (EventDelegate)Delegate.Combine(original, value), current);
				}
				while (current != original);
			}
			remove
			{
				EventDelegate current = handlersWrap_;
				EventDelegate original;
				do
				{
					original = current;
					current = Interlocked.CompareExchange(ref handlersWrap_
						, (EventDelegate)Delegate.Remove(original, value), current);
				}
				while (current != original);
			}
		}

		private static void NullEvent(params object[] args)
		{
		}

		public bool IsHandlersNull()
		{
			return handlersWrap_ == null;
		}

		public void HandleMsg(params object[] args)
		{
			try
			{
				// A throwing handler stops the rest of the invocation list, and the exception is
				// logged, not rethrown.
				if (handlersWrap_ != null)
				{
					handlersWrap_(args);
				}
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
			}
		}

		public void LogHandlers()
		{
		}
	}

	public class EventCenter<TKey> where TKey : struct
	{
		private Dictionary<TKey, EventDispatcherList> m_dictMsgMap = new Dictionary<TKey, EventDispatcherList>();

		private EventDispatcherList GetHandlerList(TKey type)
		{
			try
			{
				if (m_dictMsgMap.ContainsKey(type))
				{
					return m_dictMsgMap[type];
				}
				// Unknown keys get a fresh list, so unbinding with bAddHandler false also creates
				// an entry.
				m_dictMsgMap[type] = new EventDispatcherList();
				return m_dictMsgMap[type];
			}
			catch (Exception)
			{
				return null;
			}
		}

		public void Bind(TKey type, EventDelegate handler, bool bAddHandler = true)
		{
			EventDispatcherList handlerList = GetHandlerList(type);
			if (bAddHandler)
			{
				handlerList.handlers += handler;
			}
			else
			{
				handlerList.handlers -= handler;
			}
		}

		public bool DispatchEvent(TKey type, params object[] args)
		{
			return HandleEvent(type, args);
		}

		public bool HandleEvent(TKey type, params object[] args)
		{
			// Checked before GetHandlerList, so dispatching an unknown key adds no entry.
			if (!m_dictMsgMap.ContainsKey(type))
			{
				return false;
			}
			EventDispatcherList handlerList = GetHandlerList(type);
			if (handlerList.IsHandlersNull())
			{
				return false;
			}
			handlerList.HandleMsg(args);
			return true;
		}
	}
}

/*
 * Per-type queues of freed objects: Create reuses a queued instance of exactly T or makes a new
 * one, and Free queues an object under its runtime type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VeldaVel.Struct;

namespace VeldaVel.Res
{
	public class ListObjects
	{
		public Queue<object> frees = new Queue<object>();
	}

	/// <summary>
	/// Simple object pool.
	/// </summary>
	public class SimpleObjectPool:Singleton<SimpleObjectPool> 
	{
		Dictionary<Type,ListObjects> _pools = new Dictionary<Type,ListObjects>();
		public SimpleObjectPool(){}

		public T Create<T>() where T:class{
			Type t = typeof(T);
			ListObjects l = FindPool(t);
			if(l == null) return null;
			if(l.frees.Count > 0){
				// A reused object keeps whatever state it had when it was freed.
				return l.frees.Dequeue() as T;
			}
			return Activator.CreateInstance<T>();
		}
		
		public void Free(object obj){
			Type t = obj.GetType();
			ListObjects l = FindPool(t);
			if(l == null) return;
			// Caps each queue: once 1025 objects are queued, further frees are dropped.
			if(l.frees.Count > 1024) return;
			l.frees.Enqueue(obj);
		}
		
		ListObjects FindPool(Type t){
			ListObjects l;
			if(_pools.TryGetValue(t ,out l)){
				return l;
			}
			_pools[t] = new ListObjects();
			return _pools[t];
		}
	}
}

/*
 * Runs small per-frame tasks. AddTask gives each task a run ID and queues it. Update admits the
 * queued tasks, ticks each one, and removes with Cleanup any task that reports removal or throws.
 * StopTask only calls Stop on matching tasks.
 */
using System.Collections.Generic;
using VeldaVel.Struct;
using UnityEngine;

namespace VeldaVel.Res {
	public class LittleTaskMgr : Singleton<LittleTaskMgr> {
		public LittleTaskMgr() {
		}

		int _nRunIDAlloc = 1;
		List<BaseLittleTask> _toAdd = new List<BaseLittleTask>();
		List<BaseLittleTask> _tasks = new List<BaseLittleTask>();

		int AllocID() {
			// Pre-increments, so the first ID returned is 2.
			return _nRunIDAlloc = _nRunIDAlloc + 1;
		}

		public int AddTask(BaseLittleTask task) {
			int nOwn = AllocID();
			task.SetRunID(nOwn);
			_toAdd.Add(task);

			return nOwn;
		}

		public void StopTask(int nID) {
			for (int i = 0; i < _toAdd.Count; i++) {
				if (_toAdd[i].GetRunID() == nID) {
					_toAdd[i].Stop();
				}
			}
			for (int i = 0; i < _tasks.Count; i++) {
				if (_tasks[i].GetRunID() == nID) {
					_tasks[i].Stop();
				}
			}
		}

		public void Update() {
			// Tasks added while tasks are updating wait in _toAdd until the next Update.
			if (_toAdd.Count > 0) {
				for (int i = 0; i < _toAdd.Count; i++) {
					_tasks.Add(_toAdd[i]);
				}
				_toAdd.Clear();
			}

			if (_tasks.Count == 0) {
				return;
			}

			// i advances only when a task stays, since RemoveAt shifts the next task into slot i.
			for (int i = 0; i < _tasks.Count; ) {
				BaseLittleTask task = _tasks[i];
				bool bToRemove = false;
				try {
					bToRemove = task.IsToRemove();
				} catch (System.Exception e) {
					Debug.LogError(e);
					bToRemove = true;
				}

				if (bToRemove) {
					task.Cleanup();
					_tasks.RemoveAt(i);
				} else {
					try {
						task.Update();
						i++;
					} catch (System.Exception e) {
						Debug.LogError(e);
						_tasks.RemoveAt(i);
						task.Cleanup();
					}
				}
			}
		}
	}
}

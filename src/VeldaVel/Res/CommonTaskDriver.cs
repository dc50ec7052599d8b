/*
 * Pumps many managers each frame. Update runs idle tasks, timers, the async log drain, effects,
 * little tasks, registered CommonTasks, the scene and the camera, in that order. LateUpdate
 * updates resources before the camera and the CommonTask late updates. The object survives scene
 * loads and forwards level loads to ResourcesMgr.
 */
using System.Collections.Generic;
using UnityEngine;
using VeldaVel.Struct;
using VeldaVel.Scene;
using VeldaVel.Manager;
using VeldaVel.MyCamera;
using VeldaVel.Sound;
using VeldaVel.Log;

namespace VeldaVel.Res
{
	public class CommonTaskDriver : MonoBehaviour
	{
		public static CommonTaskDriver It = null;

		private int _checkUnloadTick = 0;

		private List<CommonTask> _tasks = new List<CommonTask>();

		private void Start()
		{
			It = this;
			DontDestroyOnLoad(gameObject);
		}

		private void Update()
		{
			IdleTaskMgr.It.ProcessOneStep();
			TimerManager.Instance.expire();
			GetAsyncLog();
			Singleton<EffectManager>.It.Update();
			Singleton<LittleTaskMgr>.It.Update();
			Task_Update();
			Singleton<SceneController>.It.Update();
			Singleton<CameraMgr>.It.Update();
		}

		private void LateUpdate()
		{
			UpdateRes();


			Singleton<CameraMgr>.It.LateUpdate();
			Task_LateUpdate();
		}

		private void UpdateRes()
		{
			// resource manager
			ResourcesMgr.It.Update();
		}

		void OnLevelWasLoaded(int level)
		{
			ResourcesMgr.It.OnLevelWasLoaded();
		}

		private void GetAsyncLog()
		{
			string msg = "";
			// Prints every queued async log message this frame, until Output reports that none are
			// left.
			while (AsyncLogManager.It.Output(ref msg))
				VeldaVel.Log.Log.Network.Print(msg);
		}

		public void AddTask(CommonTask task)
		{
			_tasks.Add(task);
		}

		private void Task_Update()
		{
			if (_tasks.Count == 0)
			{
				return;
			}
			// Count is read again on each pass, so a task added during Update also runs this
			// frame; nothing here removes tasks.
			for (int i = 0; i < _tasks.Count; i++)
			{
				_tasks[i].Update();
			}
		}

		private void Task_LateUpdate()
		{
			if (_tasks.Count == 0)
			{
				return;
			}
			for (int i = 0; i < _tasks.Count; i++)
			{
				_tasks[i].LateUpdate();
			}
		}
	}
}

// LogThreadHelper.Process is [Conditional("LOG_SOURCE_ENABLED")]: a caller reaches it by defining the symbol.
#define LOG_SOURCE_ENABLED
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VeldaVel.Log;
using VeldaVel.Manager;
using VeldaVel.Res;
using Xunit;

namespace Game.Tests
{
	public class TaskLogTests
	{
		/// <summary>A queued task that records its start and ends after a number of updates.</summary>
		class StepTask : QueuedTaskQueue.ITask
		{
			public string Name;
			public int Steps;
			public List<string> Log;

			/// <summary>
			/// Clone copies the name and the remaining steps, and shares the same log list, so a
			/// clone writes to the same log as its prototype.
			/// </summary>
			public override QueuedTaskQueue.ITask Clone()
			{
				StepTask t = new StepTask();
				t.Name = Name;
				t.Steps = Steps;
				t.Log = Log;
				return t;
			}

			public override void Start()
			{
				Log.Add("start " + Name);
			}

			public override void Update()
			{
				// Each update counts down, and IsOver turns true at 0, so a task with 2 steps is
				// over after its second update.
				Steps--;
			}

			public override bool IsOver()
			{
				return Steps <= 0;
			}

			public override string GetName()
			{
				return Name;
			}
		}

		/// <summary>
		/// Counts its updates next to the countdown, so the test can tell whether the list kept
		/// updating a task after it was over.
		/// </summary>
		class CountTask : TaskList.ITask
		{
			public int Steps;
			public int Updates;

			public override void Update()
			{
				Updates++;
				Steps--;
			}

			public override bool IsOver()
			{
				return Steps <= 0;
			}
		}

		/// <summary>
		/// Points Console.Out at a StringWriter while action runs and restores the old writer in
		/// finally, even if action throws; then returns what was written.
		/// </summary>
		static string Capture(Action action)
		{
			TextWriter old = Console.Out;
			StringWriter w = new StringWriter();
			Console.SetOut(w);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(old);
			}
			return w.ToString();
		}

		[Fact]
		public void QueueRunsTasksInTurnAndSkipsADuplicateName()
		{
			List<string> log = new List<string>();
			QueuedTaskQueue.TaskFactory factory = new QueuedTaskQueue.TaskFactory();
			StepTask proto = new StepTask();
			proto.Name = "move";
			proto.Steps = 2;
			proto.Log = log;
			// The prototype is registered under the name its GetName returns, "move"; "jump" was
			// never registered, so CreateTask returns null for it.
			factory.RegisterCreator(proto);
			Assert.Null(factory.CreateTask("jump"));

			QueuedTaskQueue.TaskQueue queue = new QueuedTaskQueue.TaskQueue();
			StepTask first = (StepTask)factory.CreateTask("move");
			// An empty name keeps first and its clone out of the duplicate check, so both run even
			// though they are the same kind of task.
			first.Name = "";
			queue.AddTask(first);
			queue.AddTask(first.Clone());
			queue.AddTask(factory.CreateTask("move"));
			queue.AddTask(factory.CreateTask("move"));
			// Only TryStart is called before the loop; the cap of 20 updates ends the test instead
			// of hanging if the queue never reports it is over.
			queue.TryStart();
			int frames = 0;
			while (!queue.IsOver() && frames < 20)
			{
				queue.Update();
				frames++;
			}
			// Both unnamed tasks run; the second "move" is skipped as already queued.
			Assert.Equal(new string[] { "start ", "start ", "start move" }, log.ToArray());
			Assert.True(queue.IsOver());
		}

		[Fact]
		public void TaskListUpdatesAllTasksAndDropsFinishedOnes()
		{
			TaskList.TaskList list = new TaskList.TaskList();
			CountTask a = new CountTask();
			a.Steps = 1;
			CountTask b = new CountTask();
			b.Steps = 3;
			list.AddTask(a);
			list.AddTask(b);
			// Five updates outlast both tasks. a (1 step) is updated once and b (3 steps) three
			// times, so each task leaves the list once over and is updated no further.
			for (int i = 0; i < 5; i++)
			{
				list.Update();
			}
			Assert.Equal(1, a.Updates);
			Assert.Equal(3, b.Updates);
		}

		[Fact]
		public void DriverDrainsTheAsyncLogIntoTheNetworkChannel()
		{
			Host.Reset();
			new GameObject("app").AddComponent<CommonTaskDriver>();
			string msg = "";
			// Empties whatever AsyncLogManager already holds, so the capture sees only the two new
			// entries.
			while (AsyncLogManager.It.Output(ref msg))
			{
			}
			string output = Capture(delegate()
			{
				AsyncLogManager.It.Log("socket connected");
				AsyncLogManager.It.Log("data sent");
				// The frame runs while Console.Out is still captured, so what CommonTaskDriver
				// writes as it drains the queue lands in the capture.
				Host.RunFrames(1);
			});
			// One frame drains every queued entry.
			Assert.Contains("[Network] [", output);
			Assert.Contains("] socket connected", output);
			Assert.Contains("] data sent", output);
		}

		[Fact]
		public void LogThreadHelperWritesEachEntryAtItsLevelThenClears()
		{
			// The helper holds its entries until Process runs: nothing is captured before Process,
			// yet Process writes all four entries.
			LogThreadHelper helper = new LogThreadHelper("net");
			helper.LogInfo("info {0}", 1);
			helper.LogDebug("debug");
			helper.LogWarning("warn");
			helper.LogError("error {0}", 2);
			string output = Capture(delegate() { helper.Process(); });
			string[] lines = output.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			// Info and debug print bare, warnings and errors get a prefix, and format arguments
			// are filled in in call order. A second Process prints nothing, so the buffer was
			// emptied.
			Assert.Equal(new string[] { "info 1", "debug", "Warning: warn", "Error: error 2" }, lines);
			Assert.Equal("", Capture(delegate() { helper.Process(); }));
		}
	}
}

/*
 * Checks TimerManager timers, EventDispatcher listeners, the GlobalEvents async queue and
 * EventCenter's keyed dispatch. Timers fire only when expire is called after frames have advanced
 * the host's game time, which is why both loops call the two together.
 */
using System.Collections.Generic;
using UnityEngine;
using VeldaVel.Events;
using VeldaVel.Log;
using VeldaVel.Manager;
using Xunit;

namespace Game.Tests
{
	public class TimerEventTests
	{
		[Fact]
		public void OneShotAndRepeatingTimersFireOnGameTime()
		{
			Host.Reset();
			List<string> fired = new List<string>();
			TimerManager.Instance.addTimer(delegate(object[] ps) { fired.Add("once:" + ps[0]); }, 0.1f, 0, "a");
			// A delay of 0.05 with an interval of 0.05 makes this timer repeat; the one-shot above
			// has interval 0 and hands "a" to its callback as ps[0].
			TimerManager.Instance.addTimer(delegate(object[] ps) { fired.Add("every"); }, 0.05f, 0.05f);
			for (int i = 0; i < 11; i++)
			{
				Host.RunFrames(1);
				TimerManager.Instance.expire();
			}
			// 0.22 s of game time: the one-shot once, the repeating one at 0.05, 0.10, 0.15, 0.20.
			Assert.Equal(1, fired.FindAll(delegate(string s) { return s == "once:a"; }).Count);
			Assert.Equal(4, fired.FindAll(delegate(string s) { return s == "every"; }).Count);
		}

		[Fact]
		public void DispatchReachesOnlyListenersOfTheName()
		{
			EventDispatcher d = new EventDispatcher();
			int hits = 0;
			System.Action<HEvent> h = delegate(HEvent e) { hits++; };
			d.addEventListener("OnDead", h);
			d.dispatchEvent(new HEvent("OnHPChanged"));
			// A null event is dispatched without error and reaches no listener.
			d.dispatchEvent(null);
			d.dispatchEvent(new HEvent("OnDead"));
			Assert.Equal(1, hits);
			d.removeEventListener("OnDead", h);
			Assert.False(d.hasEventListener("OnDead"));
		}

		[Fact]
		public void GlobalEventsWaitForTheirTickAndKeyedEventsReachTheirKey()
		{
			Host.Reset();
			int hits = 0;
			GlobalEvents.It.events.addEventListener("OnDataChanged", delegate(HEvent e) { hits++; });
			// The pushed event is not delivered at once. It waits for timer expiry, so the loop
			// expires timers after each frame, for up to 60 frames.
			GlobalEvents.It.PushAsyncEvent("OnDataChanged");
			Assert.Equal(0, hits);
			for (int i = 0; i < 60 && hits == 0; i++)
			{
				Host.RunFrames(1);
				TimerManager.Instance.expire();
			}
			Assert.Equal(1, hits);

			EventCenter<LogLevel> center = new EventCenter<LogLevel>();
			object got = null;
			center.Bind(LogLevel.Error, delegate(object[] args) { got = args[0]; });
			// DispatchEvent returns whether a handler is bound to the key: Info has none, and
			// Error hands its arguments to the bound handler.
			Assert.False(center.DispatchEvent(LogLevel.Info, "x"));
			Assert.True(center.DispatchEvent(LogLevel.Error, "boom"));
			Assert.Equal("boom", got);
		}
	}
}

using UnityEngine;

namespace VeldaVel.Sound{
	using VeldaVel.Res;

	public class SoundLoop
	{
		public SoundPlayLoopTask task;
		public AudioSource source = null;
		public float	fVolume;
		public bool bMusic;

		public SoundLoop()
		{
		}

		/// <summary>
		/// volume is the global sound or music volume; the sound keeps its own factor fVolume.
		/// </summary>
		public void SetVolume(float volume)
		{
			if (source != null) {
				source.volume = volume * fVolume;
			}
		}
	}

	public class SoundOnceObject
	{
		// id 使用manager的id，manager 的 id 从1开始自增
		public int idSound;
		public bool bWaitLoad;
		/// <summary>
		/// Set while loading when the sound is stopped, or when no source could be obtained.
		/// </summary>
		public bool bCanceled;
		public AudioSource source;
		public float fToEnd;
		public float fVolume;

		public MusicFadeout fadeout;

		public SoundOnceObject()
		{
			bWaitLoad = true;
			bCanceled = false;
		}

		/// <summary>
		/// A sound that is loading is over only if it was cancelled; a playing one is over once
		/// Time.time reaches fToEnd.
		/// </summary>
		public bool IsOver()
		{
			if (bWaitLoad) {
				return bCanceled;
			}

			return Time.time >= fToEnd;
		}

		/// <summary>
		/// volume is the global sound volume; the sound keeps its own factor fVolume.
		/// </summary>
		public void SetVolume(float volume)
		{
			if (source != null) {
				source.volume = volume * fVolume;
			}
		}
	}
}

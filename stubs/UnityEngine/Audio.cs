// Stand-in for the Unity engine: audio plays nothing; an AudioSource plays its clip by game time.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Every clip here lasts one second unless set internally; Unity takes the length from the
        /// audio data.
        /// </summary>
        public float length { get; internal set; } = 1f;

        internal AudioClip()
        {
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }

    public sealed class AudioSource : Behaviour
    {
        float vol = 1f;
        double playedAt = -1;

        public AudioClip clip { get; set; }
        public int priority { get; set; } = 128;
        public bool loop { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        public float volume
        {
            get { return vol; }
            set { vol = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get { return playedAt >= 0 && clip != null && (loop || Host.now < playedAt + clip.length); }
        }

        public void Play()
        {
            playedAt = Host.now;
        }

        public void Stop()
        {
            playedAt = -1;
        }
    }
}

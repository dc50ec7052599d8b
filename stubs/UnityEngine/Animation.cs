// Stand-in for the Unity engine: legacy Animation holds its clip states and advances them by game time; nothing is posed.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Loop = 2,
        ClampForever = 8
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate = 0
    }

    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// Every clip reports a length of 1 second in this stub, whereas Unity gives the clip's
        /// real length.
        /// </summary>
        public float length { get; } = 1f;
    }

    public sealed class AnimationState
    {
        internal readonly string name;
        internal readonly AnimationClip clip;
        internal bool enabled;
        public float speed { get; set; } = 1f;
        public float time { get; internal set; }
        public WrapMode wrapMode { get; set; }

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public float length
        {
            get { return clip.length; }
        }
    }

    public sealed class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();

        public AnimationCullingType cullingType { get; set; }

        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(clip, newName));
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s != null ? s.clip : null;
        }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return false;
            }
            foreach (AnimationState s in states)
            {
                if (s != state)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
            if (!state.enabled)
            {
                state.enabled = true;
                state.time = 0f;
            }
            return true;
        }

        public void CrossFade(string animation, float fadeLength)
        {
            // This stub ignores fadeLength and simply plays the clip, whereas Unity blends into it
            // over fadeLength seconds.
            Play(animation);
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        /// <summary>
        /// This method is empty in this stub, whereas Unity samples the current animation state
        /// onto the object.
        /// </summary>
        public void Sample()
        {
        }

        void Update()
        {
            foreach (AnimationState s in states)
            {
                if (!s.enabled)
                {
                    continue;
                }
                s.time += Time.deltaTime * s.speed;
                if (s.wrapMode == WrapMode.Default && s.time >= s.length)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
        }
    }
}

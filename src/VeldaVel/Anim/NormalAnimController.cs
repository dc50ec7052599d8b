/*
 * Plays clips on a legacy Unity Animation component in two kinds: timed once clips, which hold
 * their last frame and count down their remaining life, and looping state clips. PlayAnim and
 * PlayStateAnim start clips with a cross-fade. Update must run each frame: it counts the once clip
 * down, then keeps it as the fading last state for 0.3 s. IsOnceAnimPlaying reports that
 * countdown, not the component's own playing flag.
 */
using System;
using UnityEngine;

namespace VeldaVel.Anim
{
    /// <summary>
    /// 普通动画控制器，不用于场景动画
    /// </summary>
    public class NormalAnimController
    {
        private Animation _animation = null;
        private String _onceName = null;
        private AnimationState _animStateOnce = null;
        private float _fOnceAnimLife = 0.0f;
        private AnimationState _lastState = null;
        private float _fFadeoutLife = 0.0f;
        private AnimationState _curState = null;
        public NormalAnimController()
        {
        }

        public void Init(Animation anim)
        {
            _animation = anim;
            _animStateOnce = null;
            _curState = null;
        }

        public void Clear()
        {
            _animation = null;
            _animStateOnce = null;
            _lastState = null;
            _curState = null;
        }

        /// <summary>
        /// 播放动画
        /// </summary>
        /// <param name="anim"></param>
        /// <param name="fTime"></param>
        public void PlayAnim(String anim, float fTime)
        {
            if (_animation == null)
            {
                return;
            }

            AnimationState state = _animation[anim];
            if (state == null)
            {
                return;
            }

            if (fTime > 0.0f)
            {
                // Scales playback so the clip lasts fTime seconds: a 2 s clip with fTime 0.5 plays
                // at speed 4. Otherwise it plays at normal speed for its own length.
                state.speed = state.length / fTime;
                _fOnceAnimLife = fTime;
            }
            else
            {
                state.speed = 1.0f;
                _fOnceAnimLife = state.length;
            }
            bool bNeedStop1 = (_animStateOnce == state);
            if (bNeedStop1)
            {
                _animation.Stop(anim);
            }
            // && binds before ||, so this reads (the fading last state is this clip) or (the clip
            // is playing). Stopping first rewinds the clip so it plays again from its start.
            bool bNeedStop2 = _lastState != null && state == _lastState || _animation.IsPlaying(anim);
            if (bNeedStop2)
            {
                _animation.Stop(anim);
            }

            _onceName = anim;
            _animStateOnce = state;
            _curState = state;
            // ClampForever holds the last frame after the clip ends, so the pose stays until
            // another clip fades in.
            state.wrapMode = WrapMode.ClampForever;
            float fCrossTime = 0.3f;
            // Fade time is 0.3 s, shortened for clips under 1 s: a 0.5 s life gives 0.15 s.
            if (_fOnceAnimLife < 1.0f)
            {
                fCrossTime = _fOnceAnimLife * fCrossTime;
            }
            _animation.CrossFade(anim, fCrossTime);
        }

        public bool IsNowOnceAnim()
        {
            return _animStateOnce != null;
        }

        /// <summary>
        /// 是否一个动画正在播放
        /// </summary>
        /// <returns></returns>
        public bool IsOnceAnimPlaying()
        {
            if (_animation == null)
            {
                return false;
            }

            if (!IsNowOnceAnim())
            {
                return false;
            }

            return true;
        }

        /// <param name="anim"></param>
        public void PlayStateAnim(String anim)
        {
            if (_animation == null)
            {
                return;
            }

            AnimationState state = _animation[anim];
            if (state == null)
            {
                return;
            }
            state.wrapMode = WrapMode.Loop;
            _animation.CrossFade(anim, 0.3f);
            _curState = state;
            // Ends once mode at once, so IsOnceAnimPlaying turns false and Update stops counting.
            _animStateOnce = null;
        }

        /// <summary>
        /// 暂时搁当动画播放
        /// </summary>
        public void OnStartFreeze()
        {
        }

        public void OnStopFreeze()
        {
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update()
        {
            // The finished once clip stays as _lastState for 0.3 s, so replaying it within that
            // window stops it first in PlayAnim.
            if (_lastState != null)
            {
                _fFadeoutLife -= Time.deltaTime;
                if (_fFadeoutLife <= 0.0f)
                {
                    _lastState = null;
                }
            }
            if (IsNowOnceAnim())
            {
                _fOnceAnimLife -= Time.deltaTime;
                if (_fOnceAnimLife <= 0.0f)
                {
                    _fFadeoutLife = 0.3f;
                    _lastState = _animStateOnce;
                    _animStateOnce = null;
                }
            }
        }
    }
}

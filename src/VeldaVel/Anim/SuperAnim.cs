using UnityEngine;
using VeldaVel.TEvent;

namespace VeldaVel.Anim
{
    /// <summary>
    /// Plays one SAnimConfig over time, firing frame events through its handler with the controller
    /// as target.
    /// </summary>
    public class SuperAnim
    {
        //fTime
        private float _fTime = 0.0f;
        //controller
        private ISAnimController _controller;
        //event handler
        private ITEventHandler _handler;
        //fSpeed
        private float _fSpeed = 1.0f;

        //current triggle event cursor
        private int _nCursorEvent = 0;

        //loop
        private bool _bLoop = true;

        //config
        private SAnimConfig _config = null;
        //construction function
        public SuperAnim()
        {
        }

        //init
        public void Init(ISAnimController con, ITEventHandler handler)
        {
            _controller = con;
            _handler = handler;
        }

        //reset
        public void Reset()
        {
            _fTime = 0.0f;
            _nCursorEvent = 0;
            // Reset also clears looping; Start sets it again after calling this.
            _bLoop = false;
        }

        //start
        public void Start(SAnimConfig config, bool bLoop = false)
        {
            //used config donot reset when loop
            if (config == _config)
            {
                // Restarting the same config as a loop while it loops is ignored, so a looping anim
                // called every tick is not restarted from zero.
                if (bLoop && _bLoop)
                {
                    return;
                }
            }
            //reset and restart
            Reset();
            _config = config;
            _bLoop = bLoop;

            //check all
            CheckTriggle();
        }

        //stop
        public void Stop()
        {
            Reset();
            _config = null;
        }

        //set speed
        public void SetSpeed(float f)
        {
            _fSpeed = f;
        }


        //check anim event triggle
        private void CheckTriggle()
        {
            _config.Triggle(this, _fTime, ref _nCursorEvent);
        }

        //update 
        public void Update()
        {
            if (_config == null)
            {
                return;
            }
            // Speed scales elapsed time; 0 pauses and negative values move time backward without
            // re-firing frames.
            _fTime += _fSpeed * UnityEngine.Time.deltaTime;
            CheckTriggle();
            if (_bLoop)
            {
                //reset
                while (_config.fTotalTime > 0.0f && _fTime > _config.fTotalTime)
                {
                    _fTime -= _config.fTotalTime;
                    // Frames past the wrap point wait for the next update, since the triggle check
                    // already ran this update.
                    _nCursorEvent = 0;
                }
            }
        }

        //is playing
        public bool IsPlaying()
        {
            if (_config == null)
            {
                return false;
            }
            if (_bLoop)
            {
                return true;
            }
            // Non-looping play counts as playing until time passes the total, even when all frames
            // have fired.
            if (_fTime > _config.fTotalTime)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public ITEventHandler GetHandler()
        {
            return _handler;
        }

        public ISAnimController GetCon()
        {
            return _controller;
        }
    }

    public class SuperAnimFactory : Struct.Singleton<SuperAnimFactory>
    {
        public SuperAnimFactory()
        {
        }

        public SuperAnim CreateAnim(string strName)
        {
            return null;
        }
    }
}

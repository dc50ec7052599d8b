/*
 * Drives one SuperAnim at a time. Init gives the anim this controller and an event handler, and it
 * must run before any anim plays so that frame events have somewhere to go. PlayAnim starts the
 * anim from a config, given directly or found by name. Update must be called every frame to
 * advance time and fire frame events.
 */
using VeldaVel.TEvent;

namespace VeldaVel.Anim
{
    public class BaseSAnimController : ISAnimController
    {
        //current anim
        protected SuperAnim _curAnim = new SuperAnim();

        //construction function
        public BaseSAnimController()
        {
        }

        //init
        public void Init(ITEventHandler handler)
        {
            _curAnim.Init(this, handler);
        }

        //stop
        public void StopAnim()
        {
            _curAnim.Stop();
        }

        //play anim by name
        public bool PlayAnim(string animName, bool bLoop = false)
        {
            // The lookup goes through the shared config cache, so a name with no config text
            // returns false on every call without being loaded again.
            SAnimConfig cfg = Struct.Singleton<SAnimConfigMgr>.It.GetAnimConfig(animName);
            if (cfg == null)
            {
                return false;
            }
            PlayAnim(cfg, bLoop);
            return true;
        }

        //play anim by config
        public void PlayAnim(SAnimConfig cfg, bool bLoop)
        {
            _curAnim.Start(cfg, bLoop);
        }

        //is playing
        public bool IsPlaying()
        {
            if (_curAnim == null)
            {
                return false;
            }
            return _curAnim.IsPlaying();
        }

        //update
        public void Update()
        {
            if (_curAnim != null)
            {
                _curAnim.Update();
            }
        }
    }
}

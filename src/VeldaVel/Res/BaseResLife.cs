/*
 * Lifetime policies that BaseRes hands expiry, priority and debug text to; each one holds its
 * owning resource. Never-expire and keep-in-scene never expire, and keep-in-scene switches to the
 * delay policy on the next level load. Delay expires a fixed time after its last use. The
 * unloadASA policy starts a short countdown once the resource is ready.
 */
namespace VeldaVel.Res
{
    public class BaseResLife
    {
        public BaseResLife(BaseRes res)
        {
            _res = res;
        }

        virtual public void SetUsed()
        {

        }

        virtual public bool IsExpired()
        {
            return false;
        }

        virtual public void OnLevelWasLoaded()
        {

        }

        virtual public bool IsNeverExpire()
        {
            return false;
        }

        virtual public int GetPriorityValue()
        {
            return 0;
        }

        virtual public string Dump()
        {
            return string.Empty;
        }

        /// <summary>
        /// The owning resource; keep-in-scene and unloadASA call back into it.
        /// </summary>
        protected BaseRes _res;
    }

    public class ResLifeNeverExpired : BaseResLife
    {
        public ResLifeNeverExpired(BaseRes res) : base(res)
        {
        }

        public override void SetUsed()
        {

        }

        public override bool IsExpired()
        {
            return false;
        }

        public override bool IsNeverExpire()
        {
            return true;
        }

        public override void OnLevelWasLoaded()
        {

        }

        public override int GetPriorityValue()
        {
            // The highest value in use, so BaseRes.Compare sorts these last.
            return 999;
        }

        public override string Dump()
        {
            return "NeverExpire";
        }
    }

    public class ResLifeKeepInScene : BaseResLife
    {
        public ResLifeKeepInScene(BaseRes res) : base(res)
        {
        }

        public override void SetUsed()
        {

        }

        public override bool IsExpired()
        {
            return false;
        }

        public override void OnLevelWasLoaded()
        {
            if (_res == null)
            {
                return;
            }
            // Replaces this object on the owner, so the 180-second delay countdown starts at the
            // level load.
            _res.ChangeResLife(eResLifeType.lifetype_delay);
        }

        public override int GetPriorityValue()
        {
            return 998;
        }
    }

    public class ResLifeDelay : BaseResLife
    {
        private const float constResLifeTime = 180.0f;

        private float _fToExpired = 0.0f;

        public ResLifeDelay(BaseRes res) : base(res)
        {
            implSetUsed();
        }

        public override void SetUsed()
        {
            implSetUsed();
        }

        private void implSetUsed()
        {
            // Expiry time in game seconds: a use at time 50 means the resource is expired from 230
            // onward.
            _fToExpired = UnityEngine.Time.time + ResLifeDelay.constResLifeTime;
        }

        public override bool IsExpired()
        {
            return UnityEngine.Time.time >= _fToExpired;
        }

        public override void OnLevelWasLoaded()
        {

        }

        public override int GetPriorityValue()
        {
            // Seconds left, capped at 900 and truncated toward zero by the cast: 12.7 seconds left
            // gives 12. After expiry the value goes negative, so expired resources sort first.
            float fRet = _fToExpired - UnityEngine.Time.time;
            if (fRet > 900.0f)
            {
                fRet = 900.0f;
            }
            return (int)fRet;
        }

        public override string Dump()
        {
            return string.Format("{0}", _fToExpired - UnityEngine.Time.time);
        }
    }

    public class ResLifelifetype_unloadASA : BaseResLife
    {
        private const float fToRelease = 8;

        private float _fToExpired = 0.0f;
        private bool _bTriggled = false;

        public ResLifelifetype_unloadASA(BaseRes res) : base(res)
        {
        }

        public override void SetUsed()
        {
            _fToExpired = UnityEngine.Time.time + fToRelease;
        }

        public override bool IsExpired()
        {
            // Never expires while the owner is still loading.
            if (! _res.IsReady())
            {
                return false;
            }
            // The first call after the owner becomes ready only arms the 8-second countdown, which
            // overrides any earlier SetUsed; later SetUsed calls push the countdown out again.
            if (! _bTriggled)
            {
                _bTriggled = true;
                _fToExpired = UnityEngine.Time.time + fToRelease;
                return false;
            }

            return UnityEngine.Time.time >= _fToExpired;
        }

        public override int GetPriorityValue()
        {
            return 999;
        }

        public override string Dump()
        {
            return string.Format("{0}", _fToExpired - UnityEngine.Time.time);
        }
    }
}

/*
 * A reference-counted object that goes back to SimpleObjectPool when its count reaches zero.
 */
using VeldaVel.Struct;

namespace VeldaVel.Res
{
    public class SimplePoolObj : ISimplePoolObj
    {
        public SimplePoolObj()
        {
            _iRef = 0;
        }

        private int _iRef = 0;

        public virtual void spoInit()
        {
            _iRef = 0;
        }

        public void AddRef() 
        { 
            _iRef++; 
        }

        public void InitAndAddRef()
        {
            spoInit();
            AddRef();
        }

        public int Free()
        {
            // InitAndAddRef followed by AddRef gives a count of 2. The first Free leaves 1, and
            // the second reaches 0, runs spoCleanup and returns the object to the pool.
            _iRef--;
            if (0 == _iRef)
            {
                spoCleanup();
                Singleton<SimpleObjectPool>.It.Free(this);
            }
            return _iRef;
        }

        public virtual void spoCleanup()
        { 
        }       
    }
}

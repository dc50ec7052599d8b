/*
 * Contract for pooled objects with init, cleanup and an int-returning Free.
 */
namespace VeldaVel
{
    namespace Res
    {
        public interface ISimplePoolObj
        {
            void spoInit();
            void spoCleanup();
            int Free();
        }
    }
}

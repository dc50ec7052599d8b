/*
 * Scene-level contract for registering an ITEventHandler that processes scene events.
 */
using VeldaVel.TEvent;

namespace VeldaVel
{
    namespace Scene
    {
        public interface ISceneImplement
        {
            //注册事件处理器
            void RegisterTEventProcessor(ITEventHandler handler);
        }
    }
}

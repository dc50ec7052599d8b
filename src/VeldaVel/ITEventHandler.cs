/*
 * Handler registry contract: delegates registered by name, Handle dispatches an event with an
 * argument and returns a bool, and Clear removes all handlers.
 */
using VeldaVel.Base;

namespace VeldaVel
{
    namespace TEvent
    {
        public interface ITEventHandler
        {
            void RegisterHandler(string name, TEventHandlerDelegate handle);

            //处理事件
            bool Handle(ITEvent eve, object arg);

            //清空所有的handlers
            void Clear();
        }

        public delegate void TEventHandlerDelegate(ITEvent eve, object arg);
    }
}

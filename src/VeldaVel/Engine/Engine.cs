using VeldaVel.Engine;
using VeldaVel.Struct;

namespace VeldaVel.Engine
{
    /// <summary>
    /// 引擎中心，提供各种引擎底层功能
    /// </summary>
    public class Engine : Singleton<Engine>
    {
        /// <summary>
        /// 引擎和上层结合的插件
        /// </summary>
        public BaseEnginePlugin Plugin = new BaseEnginePlugin();
    }
}

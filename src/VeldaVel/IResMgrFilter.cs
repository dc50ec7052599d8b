using UnityEngine;

namespace VeldaVel
{
    namespace Res
    {
        /// <summary>
        /// 资源管理器的过滤器
        /// </summary>
        public interface IResMgrFilter
        {
            /// <summary>
            /// 当资源释放的时候的回掉函数
            /// </summary>
            /// <param name="idRes">Resource ID</param>
            void OnResFreed(int idRes);
        }
    }
}

using System;
using VeldaVel.States;


// 功能描述：状态机的抽象级别创建方法
// 具体的接口实现由具体的项目拓展，特别是应用层
namespace VeldaVel
{
    namespace States
    {
        /// <summary>
        /// Callback for createAsync; it receives the created state view once creation completes.
        /// </summary>
        public delegate void CallBackDelegate(BaseStateView view);

        /// <summary>
        /// 状态创建器
        /// </summary>
        public interface IStateCreator
        {
            /// <summary>
            /// 状态创建方法
            /// </summary>
            /// <param name="type">状态类型名字</param>
            /// <returns></returns>
            BaseStateView create(String type);

            /// <summary>
            /// 异步状态创建方法
            /// </summary>
            /// <param name="type">状态类型名字</param>
            /// <param name="callback">创建完成后的回调</param>
            /// <returns></returns>
            void createAsync(String type, CallBackDelegate callback);
        }
    }
}

using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace VeldaVel
{
    namespace Res
    {
        #region 接口

        /// <summary>
        ///     <para>
        ///     The base object resource proxy configures the resource holder for the general info. 
        ///     They are related to two Load and GetRes interface.  
        ///     In other words, This Resolver object recieves parameter string from Load interface and transfers this string 
        ///     to specific proxy for calculating the corresponding resource unique ID. According to this ID, the resolver gets resource content by 
        ///     calling GetRes interface.
        ///     </para>
        ///     <para>
        ///     What's more, this proxy acts such that the program can locates specific file use this proxy.
        ///     As ABS/ASB is designed for 32bit/64bit sepreately, so this proxy maps the specific modules. Also, 
        ///     if platform is supported, this proxy makes a smart bundle link.
        ///     </para>
        ///     <para>
        ///     Due to these two characteristics, the implied proxy class must implied these two interfaces Load and GetRes
        ///     </para>
        ///     <para>
        ///     Finally, The proxy is also responsible for release the content of resource holder. 
        ///     The release policy is also its responsibility.
        ///     </para>
        ///     <remarks>
        ///     特别注意:资源的生命周期可能比较长(详查XResProxy说明)，当前机制是：当非XResOnDemandAgent所请求的的资源正在加载
        ///     时，XResOnDemandAgent会锁定任务队列中任务，当任务价值完成时，将其他正在等待的锁解锁，达到分配资源的目的。
        ///     因此，应避免Lock某个XResProxy对应的大的XRes，造成其他Load任务阻塞的情况。解决方案是，开辟一个ResourceMgr
        ///     为专门Load那些大的XRes，简单的实现是可以单开一个LoadXRes类。
        ///     </remarks>
        /// </summary>
        public interface ISResProxy
        {
            /// <summary>
            /// A lock held on a large resource blocks other queued load tasks, so keep locks short
            /// and load large resources through a separate manager.
            /// </summary>
            void Lock();

            /// <summary>
            /// Every Lock must be paired with Unlock, or the load tasks waiting on it stay blocked.
            /// </summary>
            void Unlock();
        }
        #endregion
    }
}

/*
 * Enums for logic effects: how an effect's layer is chosen, which flight path shape it follows,
 * and its playback phase.
 */
using UnityEngine;

//功能描述：
//可下载对象实现，用于加载逻辑特效
//也可以用来创建范围等非逻辑特效
namespace VeldaVel
{
    namespace Base
    {
        namespace Effect
        {
            /// <summary>
            /// 挂点影响方式
            /// </summary>
            public enum eEffectLayerMode
            {
                LayerMode_None, //effect自己的layer
                LayerMode_InheritFromChar,  // 跟角色一样的layer
                LayerMode_SetAlone, //指定layer
            }

            public enum eFlyControl
            {
                Line,
                Parabola
            }

            /// <summary>
            /// 逻辑特效的播放阶段
            /// </summary>
            enum enumLEStatus
            {
                /// <summary>
                /// No access modifier, so this enum is internal; phases follow declaration order,
                /// from begin as 0 to ended as 3.
                /// </summary>
                status_begin,
                status_loop,
                status_end,
                status_ended,
            }
        }
    }
}

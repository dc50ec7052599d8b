/*
 * Contracts for moving an effect toward a target: an IFlyControl is updated each step with the
 * effect's transform and the target position until IsOver reports true, while IPosProvider
 * supplies a position, a rotation, and whether the rotation needs refreshing.
 */
using UnityEngine;

/*
    //功能描述：
    点1 -----> 点2： 表示特效是如何飞向目标的，设置控制方案后，Update()的时候可以按轨迹飞行
*/

namespace VeldaVel
{
    namespace Base
    {
        namespace Effect
        {
            #region Control

            /// <summary>
            /// 飞行控制
            /// </summary>
            public interface IFlyControl
            {
                /// <summary>
                /// 飞行是否已经结束
                /// </summary>
                /// <returns></returns>
                bool IsOver();

                /// <summary>
                /// 特效移动，从起点(参考GetPos())飞向终点
                /// </summary>
                /// <param name="vTar">目标位置</param>
                void Update(Transform effect, Vector3 vTar);
            }
            #endregion

            #region interface

            public interface IPosProvider
            {
                Vector3 GetPos();
                Quaternion GetRot();
                bool NeedUpdateRot();
            }
            #endregion
        }
    }
}

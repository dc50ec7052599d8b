using UnityEngine;
namespace VeldaVel
{
    namespace MyCamera
    {
        /// <summary>
        /// 摄像机震动类型
        /// </summary>
        public enum eCameraShakeType
        {
            /// <summary>
            /// 横向震动
            /// </summary>
            Horizontal,
            /// <summary>
            /// 纵向震动
            /// </summary>
            Vertical,
        }
    }
}

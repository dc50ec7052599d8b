using UnityEngine;

namespace VeldaVel.Manager
{
    /// <summary>
    /// 定时器任务回调
    /// </summary>
    /// <param name="ps">参数</param>
    public delegate void TimerHandler(object[] ps);


}

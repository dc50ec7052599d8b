/*
 * Operation kinds for a command layer; values follow declaration order, so oper_moveto is 0 and
 * oper_attacktarget is 1.
 */
using System.Reflection; //for AOT

//功能描述：
//强制约定一些命令，从外部看，命令提供经逻辑化的操纵，可用于命令队列的实现，命令回放的实现，即易于扩充功能

namespace VeldaVel
{
    namespace Base
    {
        namespace Oper
        {
            #region 操作类型
            /// <summary>
            /// 操作类型，需要与下面的注册匹配
            /// </summary>
            public enum enumOperType
            {
                oper_moveto,
                oper_attacktarget,
            };
            #endregion
        }
    }
}

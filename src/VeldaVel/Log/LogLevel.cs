/*
 * Log severities whose values run Debug 1, Info 2, Warning 3, Error 4, so declaration order
 * differs from value order.
 */
using System.ComponentModel;

namespace VeldaVel.Log
{
    public enum LogLevel
    {
        [Description("None")]
        None = 0,
        [Description("Error")]
        Error = 4,
        [Description("Info")]
        Info = 2,
        [Description("Warning")]
        Warning = 3,
        [Description("Debug")]
        Debug = 1,
    };
}

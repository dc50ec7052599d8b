using UnityEngine;

namespace VeldaVel.Util
{
    //time functions
    public class TimeUtil
    {
        //construction function
        public TimeUtil()
        {
        }

        //get system time(second);
        public static float GetSystemSecond()
        {
            // TickCount is milliseconds since start and wraps to negative after about 24.9 days;
            // float precision also drops as the value grows.
            return System.Environment.TickCount / 1000.00f;
        }
    }
}

using System;

namespace Game.Manager
{

/*! \brief Normalized timer class for the game.

	The current time is derived from a reference date and the system tick count
	taken when the reference was set.
*/
public class TimeManager
{
#region ssa_compatible_const
    /// Number of milliseconds in one second.
    public const int ONE_SECOND_IN_MSECS = 1000;

    /// Number of microseconds in one second.
    public const int ONE_SECOND_IN_USECS = 1000000;

    /// Number of nanoseconds in one second.
    public const int ONE_SECOND_IN_NSECS= 1000000000;

    /// Number of milliseconds in one microsecond.
    public const int ONE_MSECOND_IN_USECS = 1000;

    /// Number of nanoseconds in one millisecond.
    public const int ONE_MSECOND_IN_NSECS = 1000000;

    /// <summary>
    /// 86,400,000 ms per day still fits in an int.
    /// </summary>
    public const int ONE_MINUTE_IN_MSECS = 60000;
    public const int ONE_HOUR_IN_MSECS = 60000 * 60;
    public const int ONE_DAY_IN_MSECS = 60000 * 60*24;

    /// Number of ticks a DateTime::EPOCH is different from Timestamp::EPOCH.
    private const long TIME_SKEW = 0x089F7FF5F7B58000L;
#endregion
    
    private static TimeManager singleton_;
    /// @brief Get singleton.
    public static TimeManager instance()
    {
        if (singleton_ == null)
        {
            singleton_ = new TimeManager();
        }
        return singleton_;
    }

    /// <summary>
    /// The clock is a reference date plus the TickCount milliseconds elapsed since that reference
    /// was taken.
    /// </summary>
    protected TimeManager()
    {
        serverDate_ = DateTime.Now;
        serverTick_ = System.Environment.TickCount;
    }
    
    /// Convert .NET ticks to seconds since 1970-01-01 at 00:00:00.
    public static int normalizeTickToCompatibleSecs(long ticks)
    {
        // 10,000,000 ticks per second. The cast to int truncates and overflows for dates outside
        // the int range of seconds.
        return (int)((ticks - TIME_SKEW)/10000000L);
    }

    public static long normalizeTickToCompatibleMsecs(long tick)
    {
        // 10,000 ticks per millisecond. For example, TIME_SKEW + 20,000 ticks gives 2.
        return (tick-TIME_SKEW)/10000L;
    }

    /// Normalize seconds since 1970-01-01 to .NET ticks.
    public static long normalizeSecsToDotNETTick(long seconds)
    {
        return seconds * 10000000L + TIME_SKEW;
    }

    /// <summary>
    /// Takes milliseconds and returns ticks. For example, 1 gives TIME_SKEW + 10,000.
    /// </summary>
    public static long normalizeTickToDotNETMsecs(long milliseconds)
    {
        return milliseconds * 10000L + TIME_SKEW;
    }

    public static DateTime dateTimeFromStr(string date)
    {
        // Parses with the current culture and throws FormatException on an unparsable string.
        return Convert.ToDateTime(date);
    }

    /// Difference between two date strings.
    public static TimeSpan diffDateTimeStr(string lhs, string rhs)
    {
        return (Convert.ToDateTime(lhs) - Convert.ToDateTime(rhs));
    }

    public void setup()
    {
         serverDate_ = DateTime.Now;
        serverTick_ = System.Environment.TickCount;
    }
    /// Request current time from the system for each frame, maintains
    /// a seconds counter.
    /// @return current time from the system for each frame
    public DateTime Now
    {
        get {
            // TickCount is an int that wraps. The unchecked int subtraction still gives correct
            // elapsed time for up to about 24.8 days after the reference. For example, 1,500 ms
            // elapsed gives 15,000,000 ticks.
            long tick = (long)(Environment.TickCount - serverTick_)*10000;
            return new DateTime(serverDate_.Ticks+tick);
                }
    }

    public DayOfWeek  dayOfWeek
    { get { return Now.DayOfWeek ; } }


    public int  dayOfMonth
    { get { return Now.Day; } }


    public int  dayOfYear
    { get { return Now.DayOfYear; } }


    /// <summary>
    /// The absolute value makes past and future times give the same positive span.
    /// </summary>
    public TimeSpan timeSpanToNow(DateTime last)
    { return new TimeSpan(Math.Abs(Now.Ticks - last.Ticks)); }


    /// <summary>
    /// Truncates toward zero. For example, 47 hours gives 1 day.
    /// </summary>
    public int daysToNow(DateTime last)
    { return (int)(timeSpanToNow(last).TotalDays); }


    public int hoursToNow(DateTime last)
    { return (int)(timeSpanToNow(last).TotalHours); }


    public int minutesToNow(DateTime last)
    { return (int)(timeSpanToNow(last).TotalMinutes); }


    public int secondsToNow(DateTime last)
    { return (int)(timeSpanToNow(last).TotalSeconds); }


    // data member
    private DateTime serverDate_;
    private int serverTick_;

    protected void onUpdateDateFromServer()
    {
       // Resets the reference in the same way as setup().
       serverTick_ = System.Environment.TickCount;
       serverDate_ = DateTime.Now;
    }
}
}

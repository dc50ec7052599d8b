/*
 * Schedules callbacks on Unity game time. addTimer wraps a TimerHandler and its arguments in a
 * TimerNode and returns a TimerID, and insert links the node into a doubly linked list sorted by
 * due time. expire, called once per frame, unlinks due nodes from the head. It moves each
 * recurring node forward by its interval and re-inserts it, then calls the handler with the stored
 * arguments. TimerID gives identifiers value equality so they can be compared and hashed.
 */
using System;
using System.Runtime;
using VeldaVel.Struct;

namespace VeldaVel.Manager
{
    public class TimerID
    {
	    /// <summary>
	    /// addTimer hands out ids counting up from zero, so this sentinel sits at the far end of
	    /// that range.
	    /// </summary>
	    public static readonly TimerID INVALID_VALUE = new TimerID(long.MaxValue);

        public TimerID(long identifier)
	    {
		    identifier_ = identifier;
	    }

	    // Operator overloading

	    public override bool Equals(object rhs)
	    {
		    if( rhs == null )
			    return false;
		    TimerID id = rhs as TimerID;
		    if( id == null )
			    return false;

		    return identifier_ == id.identifier_;
	    }

	    public bool Equals(TimerID rhs)
	    {
		    if( rhs == null )
			    return false;
		    return identifier_ == rhs.identifier_;
	    }

	    public override int GetHashCode()
	    {
		    return identifier_.GetHashCode();
	    }

	    public static implicit operator long(TimerID timerID)
	    {
		    return timerID.identifier_;
	    }

	    public static bool operator==(TimerID lhs, TimerID rhs)
	    {
		    // If both are null, or both are same instance,
		    // return true
		    if (Object.ReferenceEquals(lhs, rhs))
		    {
			    return true;
		    }
		    // If one of them is null, return false
		    if (((object)lhs == null) || ((object)rhs == null))
		    {
			    return false;
		    }
		    return lhs.identifier_ == rhs.identifier_;
	    }

	    public static bool operator!=(TimerID lhs, TimerID rhs)
	    {
		    return !(lhs == rhs);
	    }

	    private long	identifier_;
    };

    /// <summary>
    /// Holds a copy of a node's handler, recurring flag and arguments, taken before expire
    /// re-inserts a recurring node.
    /// </summary>
    class TimerNodeDispatchInfo
    {
        //! @brief The register information of user-comfirmed callback-function.
        public TimerHandler handler_;

        //! @brief Is this a recurring timer?
        public bool					isRecurringTimer_;
        public object[] params_;
    };

    //! @brief The internal representation of a timer.
    class TimerNode
    {
        TimerHandler    handler_;
        DateTime     future_;

        //! @brief Time span between each expirations.
        float interval_ = 0;
        TimerID timerID_;

        //! @brief Neighbour TimerNodes in the TimerMap. 
        TimerNode prev_;
        TimerNode next_;

        /// Constructor
        public TimerNode(TimerHandler handler,
                         TimerID timerID, TimerNode prev, TimerNode next, long future, float interval)
	    {
        handler_ = handler;
        // future is a tick count on the game clock from TimerManager.now, wrapped in a DateTime
        // only for storage and comparison, not a calendar date.
        future_ = new DateTime(future);
        interval_ = interval;
        timerID_ = timerID;
        prev_ = prev;
        next_ = next;
	    }

	    public void dispatchInfo(ref TimerNodeDispatchInfo info)
	    {
		    info.handler_ = handler_;
		    // Any interval above zero makes the timer recurring; zero or a negative interval makes
		    // it fire once.
		    info.isRecurringTimer_ = (interval_ > 0.0f);
            info.params_ = _params;
	    }

	    public TimerHandler handler
	    {
		    get
            {
                return handler_;
            }
	    }

        public DateTime future
	    {
		    get{
			    return future_;
                }
            set
            {
                future_ = value;
            }
	    }

	    public float interval
	    {
		    get{
			    return interval_;
		    }
	    }

        public TimerID timerID
	    {
		    get{
			    return timerID_;
		    }
	    }

        //! @brief Prev node in the Timermanager
        public TimerNode Prev
        {
            get
            {
                return prev_;
            }
            set
            {
                prev_ = value;
            }
        }

        //! @brief Next node in the Timermanager
        public TimerNode Next
	    {
		    get{
			    return next_;
		    }
		    set{
			    next_ = value;
		    }
        }
        private object[] _params = null;
        public void SetParams(object[] p)
        {
            _params = p;
        }
        public object[] GetParams()
        {
            return _params;
        }
    };
    /// <summary>
    /// Timers on game time (Time.time): a one-shot after delaySeconds, or recurring every
    /// intervalSeconds when that is above zero. expire() fires the due ones, once a frame.
    /// Nodes stay in a list ordered by their future time.
    /// </summary>
    public class TimerManager
    {
        private static TimerManager _instance;
        private TimerNode head_;
        private long nextID_ = 0;

        public static TimerManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new TimerManager();
                return _instance;
            }
        }

        public TimerID addTimer(TimerHandler handler, float delaySeconds, float intervalSeconds = 0, params object[] args)
        {
            TimerID id = new TimerID(nextID_++);
            TimerNode node = new TimerNode(handler, id, null, null, now() + secondsToTicks(delaySeconds), intervalSeconds);
            node.SetParams(args);
            insert(node);
            return id;
        }

        public void expire()
        {
            long ticks = now();
            TimerNodeDispatchInfo info = new TimerNodeDispatchInfo();
            // ticks is read once, so handlers that add timers during this loop are measured
            // against the same instant; a timer added with zero delay is already due and fires
            // within this same call.
            while (head_ != null && head_.future.Ticks <= ticks)
            {
                TimerNode node = head_;
                head_ = node.Next;
                if (head_ != null)
                    head_.Prev = null;
                node.Next = null;
                node.dispatchInfo(ref info);
                if (info.isRecurringTimer_)
                {
                    // The next due time steps from the old due time, not from now, so a timer that
                    // fell behind catches up: due at 1.0s with a 0.5s interval and expired at
                    // 2.2s, it fires at 1.0, 1.5 and 2.0 in one call.
                    node.future = new DateTime(node.future.Ticks + secondsToTicks(node.interval));
                    insert(node);
                }
                // The node is already back in the list before its handler runs.
                info.handler_(info.params_);
            }
        }

        private void insert(TimerNode node)
        {
            TimerNode prev = null;
            TimerNode cur = head_;
            // Using <= walks past nodes with an equal due time, so timers due at the same moment
            // fire in the order they were inserted.
            while (cur != null && cur.future <= node.future)
            {
                prev = cur;
                cur = cur.Next;
            }
            node.Prev = prev;
            node.Next = cur;
            if (cur != null)
                cur.Prev = node;
            if (prev != null)
                prev.Next = node;
            else
                head_ = node;
        }

        private static long now()
        {
            return secondsToTicks(UnityEngine.Time.time);
        }

        private static long secondsToTicks(float seconds)
        {
            // Going through double, 1.5 seconds becomes 15,000,000 ticks at 10,000,000 ticks per
            // second.
            return (long)((double)seconds * TimeSpan.TicksPerSecond);
        }
    };
}

/*
 * Global event hub. Any thread can queue an event name with PushAsyncEvent. A timer registered in
 * the constructor calls Update, which dispatches each queued name as an HEvent through events and
 * then empties the queue. The singleton is created lazily by It, so the timer starts on first
 * access to It.
 */
using System.Collections.Generic;
using VeldaVel.Struct;
using VeldaVel.Events;
using VeldaVel.Manager;

//---------------------GlobalEvents--
/**
    定义全局的事件.
        用来tinuy数据更新通知

*/
public class GlobalEvents
{
    static GlobalEvents _instance;
    public EventDispatcher events = new EventDispatcher();

    List<string> _asyncEventsPending = new List<string>();

    public GlobalEvents()
    {
        TimerManager.Instance.addTimer(new TimerHandler(OnUpdate), 1, 1);
    }

    public static GlobalEvents It
    {
        get
        {
            if ( _instance == null )
            {
                _instance = new GlobalEvents();
            }
            return _instance;
        }
    }

    public void PushAsyncEvent( string e )
    {
        lock ( _asyncEventsPending )
        {
            _asyncEventsPending.Add( e );
        }
    }

    void UpdateEventsPending()
    {
        // The count is checked without the lock so that idle ticks skip locking; a name pushed
        // during this check is dispatched on the next tick.
        if ( _asyncEventsPending.Count == 0 )
        {
            return;
        }

        lock ( _asyncEventsPending )
        {
            for ( int i = 0; i < _asyncEventsPending.Count; ++i )
            {
                events.dispatchEvent( new HEvent( _asyncEventsPending[i] ) );
            }

            // Clearing inside the same lock means a push that waited on the lock lands after the
            // clear, so no name is lost.
            _asyncEventsPending.Clear();
        }
    }

    void OnUpdate( params object[] ps )
    {
        Update();
    }

    void Update()
    {
        UpdateEventsPending();
    }
}

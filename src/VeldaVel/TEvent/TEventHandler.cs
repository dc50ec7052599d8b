/*
 * Name-keyed table of event delegates, looked up by each event's GetTypeName.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VeldaVel.TEvent
{
    public class TEventHandler : ITEventHandler
    {
        //hash dictionary of event handlers
        private Dictionary<string, TEventHandlerDelegate> _dictHandlers = new Dictionary<string, TEventHandlerDelegate>();

        //construction function
        public TEventHandler(){}

        //register a new handler
        public void RegisterHandler(string name, TEventHandlerDelegate handle)
        {
            // A second registration under the same name replaces the first.
            _dictHandlers[name] = handle;
        }

        //handle event
        public bool Handle(ITEvent eve, object arg)
        {
            TEventHandlerDelegate hd;
            if (_dictHandlers.TryGetValue(eve.GetTypeName(), out hd))
            {
                // A delegate that throws is logged, and the event still counts as handled, so
                // callers that chain handlers do not retry it elsewhere.
                try
                {
                    hd(eve, arg);
                }
                catch (System.Exception ex)
                {
                    UnityEngine.Debug.LogError(ex);
                }
                return true;
            }
            // Returns false only when no delegate is registered for the name.
            return false;
        }

        //clear all handlers
        public void Clear()
        {
            _dictHandlers.Clear();
        }
    }
}

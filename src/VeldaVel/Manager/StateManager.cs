/*
 * Drives one active BaseStateView at a time. setState takes a state from a cache keyed by getType,
 * or asks the IStateCreator to build it, either at once or later through a callback. The switch
 * calls prepare once, then leaving on the old state and enter on the new one, then
 * removedFromStage and addedToStage under the root object, and finally makes the new state
 * current. setup must run before any state change, and update and FixUpdate forward to the current
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime;
using VeldaVel.Struct;
using VeldaVel.States;
using VeldaVel.Engine;

namespace VeldaVel.Manager
{
    public class StateManager
    {
        private Dictionary<string, BaseStateView> dic;
        private GameObject root;
        private BaseStateView current;
        private BaseStateView next;
        public string currentStateType;

        private IStateCreator _creator = null;
        private object _data = null;

        private static StateManager _instance;
        public static StateManager Instance
        {
            get
            {
                if (_instance == null) _instance = new StateManager();
                return _instance;
            }
        }

        public StateManager()
        {

        }



        public BaseStateView nextState
        {
            get
            {
                return next;
            }
        }

        public BaseStateView currentState
        {
            get
            {
                return current;
            }
        }

        public void setup(GameObject rootobj, IStateCreator creator)
        {
            dic = new Dictionary<string, BaseStateView>();
            root = rootobj;
            _creator = creator;
        }

        public void SetState(string type)
        {
            setState(type, null);
        }


        public void setState(string type, object data)
        {
            BaseStateView val = getState(type);
            // _data is stored rather than passed along because the state may arrive later through
            // createCallbak, and its enter call reads whatever this field holds when it runs.
            _data = data;
            if (val != null)
            {
                setStateImp(val);
                
            }
            else
            {
                createStateAsync(type, createCallbak);
            }
        }

		public void stopImidily()
		{
			
		}

        private void createCallbak(BaseStateView bvalue)
        {
            Debug.Log("statecallback:" + (bvalue != null ? bvalue.getType() : "null"));
            if (bvalue != null)
            {
                // Created states are cached under their own getType, so a later setState with that
                // name reuses the instance instead of creating it again.
                dic[bvalue.getType()] = bvalue;
            }

            setStateImp(bvalue);
        }




        private bool setStateImp(BaseStateView bvalue)
        {
            Debug.Log(bvalue != null ? bvalue.GetType().ToString() : "null");
            // Null, the current state, or the state already being switched to is rejected, so
            // repeated requests for the same state do nothing.
            if (bvalue == null || (bvalue == current) || next == bvalue)
            {
                return false;
            }
            if (bvalue.check(currentStateType))
            {
                next = bvalue;
                if (!next.prepared)
                {
                    next.prepare();
                }

                if (current != null)
                {
                    addNextToStage();
                }
                else
                {
                    // With no current state there is nothing to leave, so enter gets a null
                    // previous state here; addNextToStage then skips its leaving/enter block.
                    next.enter(current, _data);
                    addNextToStage();

                }

                return true;
            }
            return false;

        }


        private void addNextToStage()
        {
            if (current != null)
            {
                try
                {
                    current.leaving(next);
                    next.enter(current, _data);
                }
                catch (System.Exception ex)
                {
                    Singleton<Engine.Engine>.It.Plugin.LogHandledException(ex);
                }
            }

            // The stage swap has its own try, so it still runs when leaving or enter threw;
            // exceptions are logged through the engine plugin, not rethrown.
            try
            {
                if (current != null)
                {
                    current.removedFromStage();
                }

                next.addedToStage(root);
            }
            catch (System.Exception ex)
            {
                Singleton<Engine.Engine>.It.Plugin.LogHandledException(ex);
            }


            System.GC.Collect();
            // current is replaced even if addedToStage threw, and next is cleared so the
            // pending-state check in setStateImp no longer matches it.
            current = next;
            currentStateType = current.getType();
            next = null;
        }

        private void showLoading()
        {

        }

        public void back()
        {
            if (current != null)
            {
                String backto = current.getBackType();
                // An empty back type, which is the BaseStateView default, means the state has
                // nowhere to go back to.
                if (backto != "")
                {
                    setState(backto, null);
                }
            }
        }

        public BaseStateView getState(string type)
        {
            if (dic.ContainsKey(type))
            {
                return dic[type];
            }
            return null;
        }

        public void createStateAsync(string type, CallBackDelegate callbak)
        {
            Debug.Log("state:" + type);
            BaseStateView bw = _creator.create(type);
            if (bw != null)
            {

                callbak(bw);
            }
            else
            {
                // When create returns null, the switch happens only when the creator invokes
                // callbak with the built state.
                _creator.createAsync(type, callbak);
            }
        }




        public void update()
        {
            current.update();
        }

        public void FixUpdate()
        {
            current.FixUpdate();
        }


        public GameObject Root
        {
            get
            {
                return root;
            }
        }

    }
}

/*
 * Default state that StateManager drives: every lifecycle hook is empty, prepare only sets the
 * prepared flag that StateManager checks, and check always accepts the switch.
 */
using System;
using UnityEngine;
using System.Runtime;

namespace VeldaVel.States
{
    public class BaseStateView
    {

        public BaseStateView()
        {
        }

        private bool _prepared = false;
        /// <summary>
        /// An override that skips base.prepare leaves this false, so StateManager calls prepare
        /// again on every later switch to the state.
        /// </summary>
        public bool prepared { get { return _prepared; } }

        public bool check(string type)
        {
            return true;
        }

        public virtual void prepare()
        {
            _prepared = true;
        }

        public virtual void enter(BaseStateView prev, object data)
        {
        }



        public virtual void addedToStage(GameObject stageObj)
        {

        }


        public virtual void leaving(BaseStateView next)
        {

        }

        public virtual void removedFromStage()
        {

        }

        public BaseStateView getView()
        {
            return this;
        }


        public virtual String getType()
        {
            // StateManager caches created states under this value, so subclasses need distinct
            // names to be kept apart.
            return "";
        }

        public virtual String getBackType()
        {
            // An empty result makes StateManager.back do nothing.
            return "";
        }

        public bool goBack()
        {
            return false;
        }

        public void fadingComplete()
        {

        }

        public void dispose()
        {

        }

        public virtual void update()
        {
        }

        public virtual void FixUpdate()
        {
        }

        public virtual void  OnLevelWasLoaded(int iLevel)
        {
        }
    }
}

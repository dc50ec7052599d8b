/*
 * Messages and dispatch: BaseMsg subclasses turn byte arrays into objects through SetBytes and
 * back through GetBytes. MsgDispatchers maps a uint message type to a MsgDispatcherList of
 * MsgMapDelegate handlers, and each handler receives the raw bytes. Bind adds or removes a handler
 * and creates the list for a type on first use. HandleMsg then runs every handler bound to that
 * type in order, logging rather than propagating any exception a handler throws.
 */
using System;
using System.Collections.Generic;
using VeldaVel.Struct ;
using UnityEngine;
using System.Runtime;


namespace VeldaVel
{
    public class BaseMsg
    {
        public BaseMsg()
        {
        }

        /// <summary>
        /// The result of SetBytes is dropped here, so a buffer that fails to parse still yields an
        /// object; Create is the path that reports the failure.
        /// </summary>
        public BaseMsg(byte[] byBuf)
        {
            SetBytes(byBuf);
        }

        /// <summary>
        /// 从字节流创建消息
        /// </summary>
        /// <typeparam name="T">消息类型</typeparam>
        /// <param name="byBuf">字节流</param>
        /// <returns>成功返回消息对象；失败返回NULL</returns>
        public static T Create<T>(byte[] byBuf) where T : BaseMsg, new()
        {
            T t = new T();                  // 创建消息

            // The base SetBytes always returns false, so Create returns null unless T overrides
            // SetBytes to return true.
            if (!t.SetBytes(byBuf))         // 消息反序列化
            {
                return null;
            }

            return t;
        }

        /// <summary>
        /// 消息合法性
        /// </summary>
        public virtual bool IsValid
        {
            // The base message reports itself invalid; a subclass has to override this to report
            // true.
            get { return false; }
        }

        /// <summary>
        /// 转换为字节流
        /// </summary>
        /// <returns> 成功返回字节数组；失败返回NULL</returns>
        public virtual byte[] GetBytes()
        {
            return null;
        }

        /// <summary>
        /// 从字节流读取
        /// </summary>
        /// <param name="byBuf">字节流</param>
        /// <returns>成功返回true；失败返回false</returns>
        public virtual bool SetBytes(byte[] byBuf)
        {
            return false;
        }

        /// <summary>
        /// 序列列化
        /// </summary>
        /// <param name="s">序列化后的消息内容</param>
        protected virtual void Serialize(MsgStream s) { }


        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="s">反序列化后的消息内容</param>
        protected virtual void Deserialize(MsgStream s) { }

    }

    class MsgDispatcherList
    {
        private List<MsgMapDelegate> _handlers = new List<MsgMapDelegate>();
        public MsgDispatcherList()
        {
        }
        public bool IsHandlersNull()
        {
            return _handlers.Count == 0;
        }
        public void HandleMsg(byte[] byMsg)
        {
            lock (_handlers)
            {
                for (int i = 0; i < _handlers.Count; ++i)
                {
                    // Each handler runs through Call, so an exception from one is logged and the
                    // remaining handlers still run.
                    Call(_handlers[i], byMsg);
                }
            }
        }
        private void Call(MsgMapDelegate handler, byte[] byMsg)
        {
            try
            {
                handler(byMsg);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);
            }
        }

        public void AddHandler(MsgMapDelegate handler)
        {
            lock (_handlers)
            {
                // A handler that is already bound is ignored, so binding the same delegate twice
                // still invokes it once per message.
                if (_handlers.Contains(handler))
                {
                    return;
                }
                _handlers.Add(handler);
            }
        }
        public void RemoveHandler(MsgMapDelegate handler)
        {
            lock (_handlers)
            {
                if (!_handlers.Contains(handler))
                {
                    return;
                }
                _handlers.Remove(handler);
            }
        }
    }

    public class MsgDispatchers
    {
        Dictionary<uint, MsgDispatcherList> m_dictMsgMap = new Dictionary<uint, MsgDispatcherList>();
        public MsgDispatchers()
        {
        }

        private MsgDispatcherList GetHandlerList(uint type)
        {
            MsgDispatcherList handlers;
            // A missing key makes the indexer throw KeyNotFoundException, which is caught to
            // create and store an empty list, so this never returns null.
            try
            {
                handlers = m_dictMsgMap[type];
            }
            catch (Exception)
            {
                m_dictMsgMap[type] = new MsgDispatcherList();
                handlers = m_dictMsgMap[type];
            }
            return handlers;
        }

        // 注册事件处理函数
        public void Bind(uint type, MsgMapDelegate handler, bool bAddHandler = true)   /* default */
        {
            MsgDispatcherList handlers = GetHandlerList(type);
            // Passing false turns Bind into an unbind; unbinding from a type never bound still
            // leaves an empty list stored for it.
            if (bAddHandler)
            {
                handlers.AddHandler(handler);
            }
            else
            {
                handlers.RemoveHandler(handler);
            }
        }

        public bool HandleMsg(uint type, byte[] byMsg)
        {
            bool bHandled;
            try
            {
                bHandled = rawHandleMsg(type, byMsg);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("HandleMsg error:" + e);
                // A failure while dispatching is reported as handled (true), the same result as a
                // successful dispatch.
                bHandled = true;
            }

            return bHandled;
        }

        public bool rawHandleMsg(uint type, byte[] byMsg)
        {
            // False means no handler ran: either the type was never bound, or every handler for it
            // has since been removed.
            if (!m_dictMsgMap.ContainsKey(type))
            {
                return false;
            }

            MsgDispatcherList handlers = GetHandlerList(type);
            if (handlers.IsHandlersNull())
            {
                return false;
            }

            handlers.HandleMsg(byMsg);

            return true;
        }
    }
}

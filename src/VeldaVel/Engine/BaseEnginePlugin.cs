/*
 * Default hooks between the engine and game code. Engine exposes an instance in its public Plugin
 * field, which game code can replace with a subclass that overrides these methods.
 */
using System.Net.Sockets;
using System;

namespace VeldaVel.Engine
{
    /// <summary>
    /// 引擎与游戏的桥梁
    /// </summary>
    public class BaseEnginePlugin
    {
        public BaseEnginePlugin() { }
        public virtual void AddParticleScaler(UnityEngine.Transform effect)
        {
        }
        public virtual void OnCoolposeEnabled(bool bEnabled)
        {
        }
        public virtual void LogHandledException(System.Exception e)
        {
        }
        /// <summary>
        /// By default the IP is returned unchanged and marked as IPv4; the ports are ignored.
        /// </summary>
        public virtual void GetIPType(string serverIp, string serverPorts, out string newServerIp, out AddressFamily mIPType)
        {
            newServerIp = serverIp;
            mIPType = AddressFamily.InterNetwork;
        }
    }
}

using VeldaVel.Events;
using VeldaVel.Log;

namespace VeldaVel
{
    /// <summary>
    /// Receives one raw message buffer.
    /// </summary>
    public delegate void MsgMapDelegate(byte[] byMsg);

    /// <summary>
    /// 网络事件条件处理器
    /// </summary>
    public interface INetworkEventHandler
    {
        /// <summary>
        /// 连接失败
        /// </summary>
        void OnConnectFailed();

        /// <summary>
        /// 网络中断
        /// </summary>
        void OnConnectionBroken();

        /// <summary>
        /// 成功连接
        /// </summary>
        void OnConnectted();

        /// <summary>
        /// 成功发送一批数据
        /// </summary>
        void OnDataSent();
    }

    /// <summary>
    /// Hooks that see raw byte streams in both directions, on receive and on send.
    /// </summary>
    public interface PacketFilter {
        void onRecv(byte[] stream);
        void onSend(byte[] stream);
    }
}

/*
 * Send contract the protocol providers call with serialized message bytes and their length.
 */
namespace VeldaVel
{
    /// <summary>
    /// 发送数据代理接口
    /// </summary>
    public interface ITcpNetwork
    {
        bool SendMsg(byte[] byData, uint uLength);
    };
}

//宙斯消息

namespace VeldaVel.God
{
    /// <summary>
    /// God protocol header: a total-length field, then category and protocol bytes, which
    /// ProtocolProviderWF combines into a message type.
    /// </summary>
    public class MsgHeader
    {
        public uint dwSize;                         // 数据包总长
        public byte ucCategory;                     // 消息类型
        public byte ucProtocol;                     // 消息子类型

        public MsgHeader() { }

        public void MakeHeadField(uint uLength)
        {
            dwSize = uLength; 
        }

        public uint Length()
        {
            return dwSize;
        }

        /// <summary>
        /// Write order must match Deserialize; dwSize goes first so Msg.GetBytes can patch it at
        /// offset 0.
        /// </summary>
        public void Serialize(MsgStream s)
        {
            s.Write(dwSize);
            s.Write(ucCategory);
            s.Write(ucProtocol);
        }

        public void Deserialize(MsgStream s)
        {
            dwSize = s.ReadUInt32();
            ucCategory = s.ReadBYTE();
            ucProtocol = s.ReadBYTE();
        }
    }
}

// 消息头
namespace VeldaVel.H300
{
    /// <summary>
    /// H300 header; uLength leads so Msg.GetBytes can rewrite it at offset 0 and GetML reads it
    /// first.
    /// </summary>
    public class MsgHeader
    {
        public uint uLength;    // 数据包长度
        public uint uID;        // 数据包类型
        public ushort uType;
        public byte uLine;      // 线路号 音召用,其他为0

        public MsgHeader() { }

        public void Serialize(MsgStream s)
        {
            s.Write(uLength);
            s.Write(uID);
            s.Write(uType);
            s.Write(uLine);
        }

        /// <summary>
        /// Reads fields in the same order Serialize writes them.
        /// </summary>
        public void Deserialize(MsgStream s)
        {
            uLength = s.ReadUInt32();
            uID = s.ReadUInt32();
            uType = s.ReadUInt16();
            uLine = s.ReadUInt8();
        }
    }
}

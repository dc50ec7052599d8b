/*
 * Base message for the H300 protocol, holding only a MsgHeader; subclasses add body fields through
 * Serialize and Deserialize. GetBytes serializes, then patches uLength at offset 0 only when it
 * differs from the stream length. Building from bytes goes through SetBytes and leaves uLength
 * zero on failure, which IsValid reports as invalid. Exceptions are logged and turned into null or
 * false.
 */
using System;
using VeldaVel.Log;

namespace VeldaVel.H300
{
	public class Msg : BaseMsg
	{
        public MsgHeader header = new MsgHeader();		// 协议头

        public Msg() { }

        /// <summary>
        /// 构建消息对象
        /// </summary>
        public Msg(byte[] byBuf)
        {
            if (false == SetBytes(byBuf)) { header.uLength = 0;}        // 不能构造
        }

        // 消息是否有效
        public override bool IsValid
        {
            get { return header.uLength != 0; }
        }

        // 获取消息二进制字符流
        public override byte[] GetBytes()
        {
            try
            {
                MsgStream s = new MsgStream();
                Serialize(s);
                // A preset length that already matches is kept; otherwise both header.uLength and
                // the written prefix are updated.
                if (s.Length != header.uLength)
                {
                    header.uLength = (uint)s.Length;
                    s.Seek(0, System.IO.SeekOrigin.Begin);
                    s.Write(header.uLength);
                }

                return s.ToArray();
            }
            catch (Exception ex) { UnityEngine.Debug.LogError(this.ToString() + ex.Message); }
            return null;
        }

        // 值设置成字节流
        public override bool SetBytes(byte[] byBuf)
        {
            try
            {
                MsgStream s = new MsgStream();
                s.Write(byBuf, 0, byBuf.Length);
                s.Seek(0, System.IO.SeekOrigin.Begin);
                Deserialize(s);
                return true;
            }
            catch (Exception ex) { UnityEngine.Debug.LogError(this.ToString() + ex.Message); }
            return false;
        }

        protected override void Serialize(MsgStream s)
        {
            header.Serialize(s);
        }

        // 解压字符流到数据协议
        protected override void Deserialize(MsgStream s)
        {
            header.Deserialize(s);
        }
    }
}

/*
 * Base message for the God protocol, holding only a MsgHeader; subclasses add body fields by
 * extending Serialize and Deserialize. GetBytes serializes everything, then patches the leading
 * dwSize with the real stream length. The byte-array constructor goes through SetBytes and sets
 * dwSize to zero when parsing fails, which IsValid then reports as invalid. Exceptions in both
 * directions are logged and returned as null or false rather than thrown.
 */
using System;
using VeldaVel.Log;

//宙斯消息

namespace VeldaVel.God
{
    //------------
	//	通用消息
	//------------
	public class Msg : BaseMsg
	{
        public MsgHeader header = new MsgHeader();		// 协议头

        public Msg() { }
 
        /// <summary>
        /// 构建消息对象
        /// </summary>
        public Msg(byte[] byBuf) 
        {
            if (false == SetBytes(byBuf)) { header.MakeHeadField(0); }        // 不能构造
        }

        // 消息是否有效
        public override bool IsValid
        {
            get { return header.Length() != 0; }
        }

        // 获取消息二进制字符流
        public override byte[] GetBytes()
        {
            try
            {
                MsgStream s = new MsgStream(64);
                Serialize(s);
                header.MakeHeadField((uint)s.Length);
                s.Seek(0, System.IO.SeekOrigin.Begin);
                // Overwrites the dwSize that header.Serialize wrote first, so the sent length
                // counts header and body together.
                s.Write(header.dwSize);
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

        // 解压字符流到数据协议
        protected override void Serialize(MsgStream s)
        {
            header.Serialize(s);
        }
        protected override void Deserialize(MsgStream s)
        {
            header.Deserialize(s);
        }
    }
}

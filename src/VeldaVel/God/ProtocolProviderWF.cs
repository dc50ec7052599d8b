/*
 * Protocol provider for God messages: a 4-byte length prefix, no encryption, sending through
 * ITcpNetwork, and message types built from the header's category and protocol bytes.
 */
using System;
using VeldaVel.Log;

namespace VeldaVel.God
{
    public class ProtocolProviderWF : IProtocolProvider
    {
        public ProtocolProviderWF() { }

        //for get msg size;
        public uint GetMLSize()
        {
            return 4;
        }

        public uint GetML(byte[] buffer)
        {
            // Keeps the low 24 bits, so the prefix's top byte is ignored; e.g. 0x01000020 gives
            // 32.
            return (BitConverter.ToUInt32(buffer, 0) & 0x00ffffff);
        }

        //for encryption
        public bool BytesEnCode(byte[] buf, uint uLength) { return true; }
        //for decryption
        public bool BytesDeCode(byte[] buf, uint uLength) { return true; }
        //for init
        public void Init()
        {
        }

        public bool SendMsg(ITcpNetwork n, object o)
        {
            Msg msg = o as Msg;
            if (null == msg) { return false; }

            byte[] abyBuf = msg.GetBytes();
            if (null == abyBuf) { return false; }
            return n.SendMsg(abyBuf, (uint)abyBuf.Length);
        }

        public uint GetMsgType(byte[] buf)
        {
            Msg msg = new Msg(buf);
            VeldaVel.Log.Log.Network.Print("category:{0} protocol:{1}", msg.header.ucCategory, msg.header.ucProtocol);
            // Category is the high byte: category 3 with protocol 7 gives 775.
            return (uint)(msg.header.ucCategory << 8) + msg.header.ucProtocol;
        }
    }
}

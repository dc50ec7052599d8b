/*
 * H300 provider: 4-byte length prefix read whole, rolling XOR cipher with separate send and
 * receive keys, type taken from uID.
 */
using System;

namespace VeldaVel.H300
{
	public class ProtocolProviderH300 : IProtocolProvider 
	{
		//negotiate 0
		private byte	m_uSendKey;
		private byte	m_uRecvKey;
		private bool	m_bEnableEDCode	= true;

        public ProtocolProviderH300() { }

		//for init
		public void Init()
		{
			// Keys carry over between calls, so both ends must reset together before traffic.
			m_uSendKey	= 0xcd;
			m_uRecvKey	= 0xcd;
		}

		//for get msg size;
		public uint GetMLSize()
		{
			return 4;
		}

		public uint GetML(byte[] buffer)
		{
            return BitConverter.ToUInt32(buffer, 0);
		}

		//for encryption
		public bool BytesEnCode(byte[] buf,uint uLength) {
            if (false == m_bEnableEDCode){ return true; }

			for(uint i = 0; i < uLength; ++i)
			{
				// Key 0xcd, byte 0x01 encodes to 0xcc and the key becomes 0x01, so each next key
				// equals the previous plain byte.
				buf[i]	^= m_uSendKey;
				m_uSendKey	^= buf[i];
			}

			return true;
		}
		//for decryption
		public bool BytesDeCode(byte[] buf, uint uLength) {
            if (false == m_bEnableEDCode) { return true; }

			for(uint i = 0; i < uLength; ++i)
			{
				byte by	= buf[i];				
				// Updates with the saved encoded byte, matching the encoder.
				buf[i]	^= m_uRecvKey;
				m_uRecvKey	^= by;
			}

			return true;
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
            return msg.header.uID;
        }
    }
}

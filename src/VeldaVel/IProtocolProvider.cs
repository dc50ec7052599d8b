namespace VeldaVel
{
	//specific project implied this proxy
	//for network lib
	public interface IProtocolProvider 
	{
		//for init
		 void Init();
		 
		//for get msg size;
		 uint GetMLSize();
		 /// <summary>
		 /// Reads the message length from the first GetMLSize bytes of the buffer.
		 /// </summary>
		 uint GetML(byte[] buffer);

		//for encryption
		bool BytesEnCode(byte[] buf,uint uLength);
		//for decryption
		bool BytesDeCode(byte[] buf,uint uLength);

        /// <summary>
        /// The shown providers return false when the object is not their own Msg type or cannot be
        /// serialized.
        /// </summary>
        bool SendMsg(ITcpNetwork n, object o);
        uint GetMsgType(byte[] buf);
	}
}

/*
 * Values go through BitConverter bytes at the stream's current position, so reading back what was
 * written needs Position moved back first.
 */
using System;
using System.IO;

namespace VeldaVel
{
	/// <summary>
	/// Little-endian binary stream of fixed-width values; a read past the end throws.
	/// </summary>
	public class MsgStream : MemoryStream
	{
		public MsgStream()
		{
		}

		public MsgStream(int capacity) : base(capacity)
		{
		}

		public void Write(uint v)
		{
			Write(BitConverter.GetBytes(v), 0, 4);
		}

		public void Write(ushort v)
		{
			Write(BitConverter.GetBytes(v), 0, 2);
		}

		public void Write(byte v)
		{
			WriteByte(v);
		}

		public uint ReadUInt32()
		{
			return BitConverter.ToUInt32(ReadBytes(4), 0);
		}

		public ushort ReadUInt16()
		{
			return BitConverter.ToUInt16(ReadBytes(2), 0);
		}

		public byte ReadBYTE()
		{
			return ReadBytes(1)[0];
		}

		public byte ReadUInt8()
		{
			return ReadBYTE();
		}

		private byte[] ReadBytes(int count)
		{
			byte[] buf = new byte[count];
			// MemoryStream.Read returns fewer bytes only at the end. With 3 bytes left, ReadUInt32
			// throws but has still moved Position by 3.
			if (Read(buf, 0, count) != count)
			{
				throw new EndOfStreamException();
			}
			return buf;
		}
	}
}

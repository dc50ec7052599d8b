/*
 * Encrypts outgoing packets and decrypts incoming ones in place. Each direction has its own RC4
 * instance, so the two streams advance independently even though both start from the same key.
 */
using System.Security.Cryptography;
using VeldaVel.Encrypt;

namespace VeldaVel
{
    public class EncryptionFilter : PacketFilter
    {
        /// <summary>
        /// Packet layout: bytes 0-3 are left unchanged, bytes 4-5 hold the opcode, and the body
        /// starts at byte 6.
        /// </summary>
        public const int PACKET_HEADER_LENGTH = 6;
        public const int PACKET_OPCODE_LENGTH = 2;
        public const int PACKET_OPCODE_OFFSET = 4;
        private RC4 decryptIStream = new RC4();
        private RC4 encryptOStream = new RC4();
        public EncryptionFilter(byte[] key)
        {
            init(key);
        }

        public bool init(byte[] key)
        {
            // A null or empty key returns false and leaves both ciphers uninitialised.
            if (key == null || key.Length == 0)
            {
                return false;
            }

            decryptIStream.Init(key);
            encryptOStream.Init(key);

            return true;
        }

        public void onRecv(byte[] istream)
        {
            // The opcode is processed first and then the body, the same order onSend uses, so both
            // ends advance the cipher state identically. The array needs at least 6 bytes.
            decryptIStream.Decrypt(istream, EncryptionFilter.PACKET_OPCODE_LENGTH, EncryptionFilter.PACKET_OPCODE_OFFSET);
            decryptIStream.Decrypt(istream, istream.Length - EncryptionFilter.PACKET_HEADER_LENGTH, EncryptionFilter.PACKET_HEADER_LENGTH);
        }

        public void onSend(byte[] ostream)
        {
            encryptOStream.Encrypt(ostream, EncryptionFilter.PACKET_OPCODE_LENGTH, EncryptionFilter.PACKET_OPCODE_OFFSET);
            // Every byte after the 6-byte header is processed, so the array length must equal the
            // packet length.
            encryptOStream.Encrypt(ostream, ostream.Length - EncryptionFilter.PACKET_HEADER_LENGTH, EncryptionFilter.PACKET_HEADER_LENGTH);
        }
    }
}

/*
 * Implements the RC4 stream cipher. Init builds a 256-byte permutation from the key, and each
 * Encrypt or Decrypt call XORs data with keystream drawn from that permutation.
 */
namespace VeldaVel.Encrypt
{
    /// <summary>
    /// RC4 与 QXCryptStream 算法相同
    /// </summary>
    public class RC4
    {
        public const int SBOX_SIZE = 256;
        private byte[] s = new byte[SBOX_SIZE];

        /// <summary>
        /// Until Init runs, the table is all zero, so every keystream byte is 0 and data passes
        /// through unchanged.
        /// </summary>
        public RC4()
        {
            for (int i = 0; i < SBOX_SIZE; i++)
            {
                s[i] = 0;
            }
        }

        public RC4(byte[] key)
        {
            Init(key);
        }

        /// <summary>
        /// The key must not be empty, because key.Length is used as a modulus. A 3-byte key repeats
        /// as k0 k1 k2 k0 ... to fill t.
        /// </summary>
        public void Init(byte[] key)
        {
            byte[] t = new byte[SBOX_SIZE];
            int i;

            for (i = 0; i < SBOX_SIZE; i++)
            {
                s[i] = (byte)i;
                t[i] = key[i % key.Length];
            }

            int j = 0;
            for (i = 0; i < SBOX_SIZE; i++)
            {
                // j accumulates values modulo 256, so it always indexes inside s.
                j = (j + s[i] + t[i]) % SBOX_SIZE;

                byte temp = s[i];
                s[i] = s[j];
                s[j] = temp;
            }
        }

        public void Encrypt(byte[] data, int length, int offset)
        {
            SharedImplementation(data, length, offset);
        }

        public void Decrypt(byte[] data, int length, int offset)
        {
            // XOR makes decryption the same operation as encryption. Because s is permuted further
            // on every call, the decrypting side must make the same calls, in the same order and
            // with the same lengths, as the encrypting side.
            SharedImplementation(data, length, offset);
        }

        private void SharedImplementation(byte[] data, int length, int offset)
        {
            // i and j restart at 0 on every call, while the permutation in s carries over from
            // earlier calls.
            int i = 0;
            int j = 0;
            for (int n = 0; n < length; n++)
            {
                i = (i + 1) % SBOX_SIZE;
                j = (j + s[i]) % SBOX_SIZE;

                byte keyByte = s[i];
                s[i] = s[j];
                s[j] = keyByte;

                int index = (s[i] + s[j]) % SBOX_SIZE;
                // Only the bytes in [offset, offset + length) are changed, in place.
                data[n + offset] ^= s[index];
            }
        }
    }
}

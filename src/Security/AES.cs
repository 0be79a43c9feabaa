/*
 * Encrypts and decrypts with a Rijndael cipher keyed by one static 32-byte key and a 16-byte
 * initialization vector. It works either on raw bytes or on strings carried as UTF-8 text and
 * Base64 ciphertext. Each byte call builds a fresh cipher, keeps its transform in a static field
 * and pipes the buffer through Transform.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace WorldCreatorEngine.Security
{
    public class AES
    {
        private static readonly byte[] Key = new byte[32];
        private static readonly byte[] InitVector = new byte[16];

        private static ICryptoTransform encryptor;
        private static ICryptoTransform decryptor;
        private static UTF8Encoding encoder = new UTF8Encoding();

        private static byte[] Transform(byte[] buffer, ICryptoTransform transform)
        {
            var stream = new MemoryStream();
            using (var cs = new CryptoStream(stream, transform, CryptoStreamMode.Write))
                cs.Write(buffer, 0, buffer.Length);

            // The result is read only after the using block, because disposing the CryptoStream
            // writes the final padded block into the memory stream.
            var ret = stream.ToArray();

            stream.Flush();
            stream.Close();
            stream.Dispose();

            return ret;
        }

        public static string Encrypt(string unencrypted)
        {
            return Convert.ToBase64String(Encrypt(encoder.GetBytes(unencrypted)));
        }

        public static string Decrypt(string encrypted)
        {
            // Base64 is decoded first, so text that is not Base64 throws before any decryption is
            // tried.
            return encoder.GetString(Decrypt(Convert.FromBase64String(encrypted)));
        }

        public static byte[] Encrypt(byte[] buffer)
        {
            RijndaelManaged rijndaelManaged = new RijndaelManaged();

            encryptor = rijndaelManaged.CreateEncryptor(Key, InitVector);

            return Transform(buffer, encryptor);
        }

        public static byte[] Decrypt(byte[] buffer)
        {
            RijndaelManaged rijndaelManaged = new RijndaelManaged();

            decryptor = rijndaelManaged.CreateDecryptor(Key, InitVector);

            return Transform(buffer, decryptor);
        }
    }
}

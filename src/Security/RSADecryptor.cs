/*
 * Keeps one shared RSA provider and decrypts byte arrays with it, using a private key that is
 * obtained on first use by AES-decrypting a stored string.
 */
using System;
using System.Security.Cryptography;

namespace WorldCreatorEngine.Security
{
    public static class RSADecryptor
    {
        public const int KeySize = 384;

        public static RSACryptoServiceProvider Provider;

        public static string EncryptedAESPrivateKey = @"ENCRYPTED_PRIVATE_KEY_PLACEHOLDER";

        private static readonly string PrivateKey;

        static RSADecryptor()
        {
            Provider = new RSACryptoServiceProvider(KeySize);
            Provider.PersistKeyInCsp = false;
            PrivateKey = AES.Decrypt(EncryptedAESPrivateKey);
        }

        public static byte[] Decrypt(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentException("Data must not be null or empty!", "data");

            // Every call loads the XML key over the provider's generated 384-bit key. The false
            // argument picks PKCS#1 v1.5 padding rather than OAEP.
            Provider.FromXmlString(PrivateKey);
            return Provider.Decrypt(data, false);
        }
    }
}

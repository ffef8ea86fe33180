/*
 * Turns strings into Base64 text with DES and back again, using the provider's default CBC mode
 * with PKCS7 padding and the key and IV held in the two fields. Decrypt can only reverse output
 * that Encrypt produced with those same bytes.
 */
using System.Security.Cryptography;
using System.IO;

namespace Vallalor.Babel.Droid
{
    public class StringCrypto
    {
        private readonly byte[] key64 = { 1, 2, 3, 4, 5, 6, 7, 8 };
        private readonly byte[] iv64 = { 8, 7, 6, 5, 4, 3, 2, 1 };

        public string Encrypt(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();

            MemoryStream memstream = new MemoryStream();
            CryptoStream cryptostream = new CryptoStream(memstream, provider.CreateEncryptor(key64, iv64), CryptoStreamMode.Write);
            StreamWriter writer = new StreamWriter(cryptostream);
            writer.Write(value);
            writer.Flush();
            cryptostream.FlushFinalBlock();
            memstream.Flush();

            // GetBuffer can return more bytes than were written, so only the first Length bytes
            // are encoded.
            return Convert.ToBase64String(memstream.GetBuffer(), 0, Convert.ToInt32(memstream.Length));
        }

        public string Decrypt(string value)
        {
            // Unlike Encrypt, which throws on null, this method passes null through as null. Text
            // that is not valid Base64 makes FromBase64String throw.
            if (value == null)
            {
                return null;
            }

            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();

            var memstream = new MemoryStream(Convert.FromBase64String(value));
            CryptoStream cryptostream = new CryptoStream(memstream, provider.CreateDecryptor(key64, iv64), CryptoStreamMode.Read);
            StreamReader reader = new StreamReader(cryptostream);
            return reader.ReadToEnd();
        }
    }
}

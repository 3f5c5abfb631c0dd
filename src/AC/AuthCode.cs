using System;
using System.Security.Cryptography;
using System.Text;

namespace AC
{
    /// <summary>
    /// Symmetric encoding of request and reply text, keyed by a shared string (the session sign).
    /// Encode gives: 4 salt characters, then Base64 of an RC4 stream over
    /// [10-digit expiry][16-char check][UTF-8 text]. The stream key is derived from the key and the
    /// salt, so the same text encodes differently each time. Decode returns an empty string when
    /// the text was not made with this key, is damaged, or has expired; it never throws.
    /// </summary>
    public class AuthCode
    {
        private const int SALT_LENGTH = 4;
        private const int EXPIRY_LENGTH = 10;
        private const int CHECK_LENGTH = 16;

        /// <param name="expiry">Seconds the encoded text stays valid; 0 means it never expires.</param>
        public static string Encode(string source, string key, int expiry = 0)
        {
            if (source == null)
            {
                source = string.Empty;
            }
            string salt = MD5(Guid.NewGuid().ToString("N")).Substring(0, SALT_LENGTH);
            long expiryTime = expiry > 0 ? DateTimeOffset.UtcNow.ToUnixTimeSeconds() + expiry : 0;

            string cipherKey;
            string checkKey;
            DeriveKeys(key, salt, out cipherKey, out checkKey);

            string header = expiryTime.ToString("D" + EXPIRY_LENGTH) + MD5(source + checkKey).Substring(0, CHECK_LENGTH);
            byte[] plain = Concat(Encoding.ASCII.GetBytes(header), Encoding.UTF8.GetBytes(source));
            return salt + Convert.ToBase64String(RC4(plain, Encoding.ASCII.GetBytes(cipherKey)));
        }

        public static string Decode(string source, string key)
        {
            if (source == null || source.Length <= SALT_LENGTH)
            {
                return string.Empty;
            }
            string salt = source.Substring(0, SALT_LENGTH);
            byte[] cipher;
            try
            {
                cipher = Convert.FromBase64String(source.Substring(SALT_LENGTH));
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            if (cipher.Length < EXPIRY_LENGTH + CHECK_LENGTH)
            {
                return string.Empty;
            }

            string cipherKey;
            string checkKey;
            DeriveKeys(key, salt, out cipherKey, out checkKey);
            byte[] plain = RC4(cipher, Encoding.ASCII.GetBytes(cipherKey));

            string header = Encoding.ASCII.GetString(plain, 0, EXPIRY_LENGTH + CHECK_LENGTH);
            long expiryTime;
            if (!long.TryParse(header.Substring(0, EXPIRY_LENGTH), out expiryTime))
            {
                return string.Empty;
            }
            if (expiryTime != 0 && expiryTime < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            {
                return string.Empty;
            }
            string text = Encoding.UTF8.GetString(plain, EXPIRY_LENGTH + CHECK_LENGTH, plain.Length - EXPIRY_LENGTH - CHECK_LENGTH);
            if (header.Substring(EXPIRY_LENGTH) != MD5(text + checkKey).Substring(0, CHECK_LENGTH))
            {
                return string.Empty;
            }
            return text;
        }

        /// <summary>
        /// The key's digest is split in two: one half keys the stream (mixed with the salt), the
        /// other half keys the check value.
        /// </summary>
        private static void DeriveKeys(string key, string salt, out string cipherKey, out string checkKey)
        {
            string keyHash = MD5(key ?? string.Empty);
            string streamKey = MD5(keyHash.Substring(0, 16));
            checkKey = MD5(keyHash.Substring(16, 16));
            cipherKey = streamKey + MD5(streamKey + salt);
        }

        private static byte[] RC4(byte[] data, byte[] key)
        {
            byte[] box = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                box[i] = (byte)i;
            }
            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + box[i] + key[i % key.Length]) % 256;
                byte tmp = box[i];
                box[i] = box[j];
                box[j] = tmp;
            }
            byte[] result = new byte[data.Length];
            for (int n = 0, a = 0, j = 0; n < data.Length; n++)
            {
                a = (a + 1) % 256;
                j = (j + box[a]) % 256;
                byte tmp = box[a];
                box[a] = box[j];
                box[j] = tmp;
                result[n] = (byte)(data[n] ^ box[(box[a] + box[j]) % 256]);
            }
            return result;
        }

        private static string MD5(string text)
        {
            byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text));
            StringBuilder sb = new StringBuilder(32);
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        private static byte[] Concat(byte[] first, byte[] second)
        {
            byte[] result = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, result, 0, first.Length);
            Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
            return result;
        }
    }
}

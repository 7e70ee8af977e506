/*
 * Both methods get the same Aes setup from CreateAes using the caller's key, so text decrypts only
 * with the key that encrypted it. The key must be a length Aes accepts (16, 24 or 32 bytes), or
 * setting Key throws.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Util
{
    /// <summary>
    /// AES（ECB，PKCS7）加解密，密文以十六进制字符串传输
    /// </summary>
    public static class AESEncryptUtil
    {
        public static string AesEncrypt_byte2HexStr(string text, byte[] key)
        {
            using (Aes aes = CreateAes(key))
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                byte[] result = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
                // Each byte becomes two uppercase hex digits, for example 0x0A gives "0A", so the
                // output is twice the ciphertext length.
                return string.Concat(result.Select(b => b.ToString("X2")));
            }
        }

        public static string AesDecrypt_FromHexStr(string hex, byte[] key)
        {
            using (Aes aes = CreateAes(key))
            {
                // Reads two characters per byte. An odd-length string drops its last character,
                // and a non-hex pair makes Convert.ToByte throw.
                byte[] data = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static Aes CreateAes(byte[] key)
        {
            Aes aes = Aes.Create();
            aes.Key = key;
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }
}

/*
 * The 16-byte digest is written as lowercase hex, two digits per byte. A null text throws from
 * Encoding.GetBytes.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Util
{
    public static class MD5Encrypt
    {
        /// <summary>
        /// UTF-8 文本的 MD5，32位小写十六进制
        /// </summary>
        public static string StringToMD5Hash(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }
    }
}

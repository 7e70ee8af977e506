/*
 * Wraps payloads with AES on the way out and unwraps them on the way in, using a key given as
 * Base64. GetPackage first formats the data through the base class GetJsonStr and then encrypts it
 * to a hex string. DePackage reverses the order: it decrypts the hex string and then hands the
 * result to GetJsonStr. Both methods return an empty string on empty input or on any exception.
 */
using System;
using ACS_Parking.Commons;

namespace RFInterfaceLib.Packages
{
    /// <summary>
    /// 发送、接收数据，都通过该包装
    /// 采用C#原生AES算法实现数据解密，默认由server端到client端
    /// </summary>
    public class AESHexPackage : IPackage
    {
        /// <summary>
        /// Raw AES key; a length of one or less turns off both encryption and decryption in the two
        /// methods.
        /// </summary>
        private byte[] btKey;

        public AESHexPackage(string key)
            : base(key)
        {
            try
            {
                btKey = Convert.FromBase64String(key);
            }
            catch
            {
                // A key that is not valid Base64 falls back to a one-byte array, so payloads then
                // pass through as plain text instead of failing.
                btKey = new byte[]{0x00};
            }
        }
        /// <summary>
        /// 作为服务器时，数据由Server 流向 Client
        /// 由Server打包数据包
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string GetPackage(string data, TransProp transProp)
        {
            string res = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(data))
                {
                    
                    string strHand = data;
                    LogFileCode.WritePackageLogMessage("打包:收到数据" + strHand);

                    strHand = this.GetJsonStr(true, data, transProp);
                    LogFileCode.WritePackageLogMessage("打包:解析数据" + strHand);

                    // Because encryption comes after GetJsonStr, the receiving side must decrypt
                    // before parsing, which is the order DePackage follows.
                    if (btKey.Length > 1)
                    {
                        strHand = Util.AESEncryptUtil.AesEncrypt_byte2HexStr(strHand, btKey);
                        LogFileCode.WritePackageLogMessage("打包:加密数据" + strHand);
                    }

                    res = strHand;
                }
                else
                {
                    LogFileCode.WritePackageLogMessage("打包:传入数据不可为空");
                }
            }
            catch (Exception ex)
            {
                Util.LogFile.WriteErrorLogMessage("打包异常"+ex.ToString());
            }
            return res;
        }

        /// <summary>
        /// 作为客户端时，作为client, data包 Server端传输过来了
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string DePackage(string data, TransProp transProp)
        {
            string res = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(data))
                {
                    string strTemp = data;
                    LogFileCode.WritePackageLogMessage("解包:收到数据" + strTemp);

                    // Decryption must run first because, while the key is enabled, the incoming
                    // text is hex ciphertext until this step completes.
                    if (btKey.Length > 1)
                    {
                        strTemp = Util.AESEncryptUtil.AesDecrypt_FromHexStr(strTemp, btKey);
                        LogFileCode.WritePackageLogMessage("解包:解密数据:" + strTemp);
                    }

                    strTemp = this.GetJsonStr(false, strTemp, transProp);
                    LogFileCode.WritePackageLogMessage("解包:解析数据:" + strTemp);
                    res = strTemp;
                }
                else
                {
                    LogFileCode.WritePackageLogMessage("解包:传入数据不可为空");
                }
            }
            catch (Exception ex)
            {
                Util.LogFile.WriteErrorLogMessage("解包异常"+ex.ToString());
            }

            return res;
        }
    }
}

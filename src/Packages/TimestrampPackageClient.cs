/*
 * Outbound package that adds a timestamp and a signature to the JSON body without encrypting it.
 * GetPackage formats the data through GetJsonStr and parses the result as a JSON object. It then
 * appends the current local time and an MD5 sign of that time joined with the key, and serializes
 * the object again. DePackage only runs the incoming text through GetJsonStr.
 */
using ACS_Parking.Commons;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Util;
using System;
using RFInterfaceModel.Utils;


namespace RFInterfaceLib.Packages
{
    /// <summary>
    /// 时间戳-不加密-对外包
    /// </summary>
    class TimestrampPackageClient : IPackage
    {
        public TimestrampPackageClient(string key)
            : base(key)
        {
           
        }

        public override string GetPackage(string data, TransProp transProp)
        {
            string res = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(data))
                {
                    
                    string strHand = data;
                    LogFileCode.WritePackageLogMessage("打包:收到数据" + strHand);
                    // GetJsonStr must return a JSON object here; an array or plain text makes the
                    // parse below throw, and the method then returns an empty string.
                    strHand = this.GetJsonStr(true, data, transProp);

                    // 在data层直接加上时间戳和签名服务
                    JObject json = JObject.Parse(strHand);
                    if (json != null)
                    {
                        string strDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); //时间戳
                        // The sign is the MD5 hash of the timestamp text immediately followed by
                        // the key, with no separator between them.
                        string sign = MD5Encrypt.StringToMD5Hash(strDateTime + key);
                        // JObject.Add throws if the body already has a timestramp or sign
                        // property, and the catch turns that into an empty result.
                        json.Add("timestramp", strDateTime);
                        json.Add("sign",sign);

                        strHand = JsonConvert.SerializeObject(json);
                    }
                    
                    LogFileCode.WritePackageLogMessage("打包:解析数据" + strHand);
                    res = strHand;
                }
                else
                {
                    LogFileCode.WritePackageLogMessage("打包:传入数据不可为空");
                }
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("打包异常"+ex.ToString());
            }
            return res;
        }

        public override string DePackage(string data, TransProp transProp)
        {
            string res = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(data))
                {
                    
                    string strHand = data;
                    LogFileCode.WritePackageLogMessage("解包:收到数据" + strHand);
                    strHand = this.GetJsonStr(false, strHand, transProp);
                    LogFileCode.WritePackageLogMessage("解包:解析数据:" + strHand);
                    res = strHand;
                }
                else
                {
                    LogFileCode.WritePackageLogMessage("解包:传入数据不可为空");
                }
            }
            catch (Exception ex)
            {
                res = string.Empty;
                LogFile.WriteErrorLogMessage("解包异常" + ex.ToString());
            }
            return res;
        }
    }
}

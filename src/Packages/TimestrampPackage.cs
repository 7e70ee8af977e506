/*
 * Packs outgoing JSON and unpacks incoming JSON for the interface. On unpacking, a message is
 * accepted only if its timestramp lies within five minutes of local time and its sign equals the
 * MD5 hash of that timestramp followed by the package key. Both methods first pass the data
 * through the base class's GetJsonStr, with true when packing and false when unpacking. Both
 * return an empty string on empty input, on a failed check or on any exception.
 */
using System;
using RFInterfaceModel;
using Util;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using ACS_Parking.Commons;

namespace RFInterfaceLib.Packages
{
    public class TimestrampPackage: IPackage
    {
        /// <summary>
        /// The key goes to the base class and is later read as key when the sign is checked.
        /// </summary>
        public TimestrampPackage(string key) : base(key) {
        }
        public override string GetPackage(string data, TransProp transProp)
        {
            string str = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(data))
                {
                    string json = data;
                    LogFileCode.WritePackageLogMessage("打包:收到数据" + json);
                    json = GetJsonStr(true, data, transProp);
                    LogFileCode.WritePackageLogMessage("打包:解析数据" + json);
                    str = json;
                }
                else
                {
                    LogFileCode.WritePackageLogMessage("打包:传入数据不可为空");
                }
            }
            catch (Exception exc)
            {
                LogFile.WriteErrorLogMessage("打包异常" + exc.ToString());
            }
            return str;
        }
        public override string DePackage(string data, TransProp transProp)
        {
            string str = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(data))
                {
                    string json = data;
                    LogFileCode.WritePackageLogMessage("解包:收到数据" + json);
                    json = GetJsonStr(false, json, transProp);
                    LogFileCode.WritePackageLogMessage("解包:解析数据:" + json);
                    JObject jObj = JObject.Parse(json);
                    if (jObj != null)
                    {
                        string timestramp = (jObj["timestramp"] != null ) ? jObj["timestramp"].Value<string>() : "";
                        string sign = (jObj["sign"] != null ) ? jObj["sign"].Value<string>() : "";

                        // A missing timestramp is read as an empty string, which DateTime.Parse
                        // rejects. The catch then returns empty, so a message with no timestamp is
                        // refused.
                        DateTime dt = DateTime.Parse(timestramp);
                        double subminus = (dt - DateTime.Now).TotalMinutes;
                        // Both ends of the window are open: a timestamp 4.9 minutes old passes,
                        // while one exactly 5 minutes old or 5 minutes ahead fails.
                        if (subminus > -5 && subminus < 5)
                        {
                            //验证签名
                            if (String.Compare(Util.MD5Encrypt.StringToMD5Hash(timestramp + key), sign, true) != 0)
                            {
                                LogFileCode.WritePackageLogMessage("解包:解密数据:错误的sign");
                            }
                            else
                            {
                                // The sign comparison ignores letter case, and when it succeeds
                                // the unpacked JSON is returned unchanged.
                                str = json;
                            }
                        }
                        else
                        {
                            LogFileCode.WritePackageLogMessage("解包:解密数据:错误的timestramp");
                        }
                    }
                }

                else
                {
                    LogFileCode.WritePackageLogMessage("解包:传入数据不可为空");
                }
            }
            catch (Exception exc)
            {
                str = string.Empty;
                LogFile.WriteErrorLogMessage("解包异常" + exc.ToString());
            }
            return str;
        }
    }
}

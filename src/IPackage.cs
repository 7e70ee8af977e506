/*
 * Defines the packaging strategy that services use. GetPackage wraps outgoing data and DePackage
 * unwraps incoming data, each given the interface's TransProp. GetJsonStr is a shared helper for
 * subclasses that rebuilds a JSON object field by field from the DataConfig list. It picks the
 * send or receive list, renames keys in the matching direction, and converts each value by its
 * DataType. Only configured fields reach the output, and a field that fails or is missing is
 * logged and skipped while the rest continue.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Util;
using Newtonsoft.Json;



namespace RFInterfaceLib
{
    /// <summary>
    /// 解包抽象类（NET和WEB，Java的机制统一）
    /// </summary>
    public abstract class IPackage
    {
        /// <summary>
        /// 子类进行实现(EnPackage)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public abstract string GetPackage(string data,TransProp transProp);
        /// <summary>
        /// （DePackage）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public abstract string DePackage(string data, TransProp transProp);

        /// <summary>
        /// The key is set by the constructor and stays settable afterwards.
        /// </summary>
        public string key
        {
            get;
            set;
        }

        public IPackage(string key)
        {
            this.key = key;
        }

        /// <summary>
        /// 实体字段配置解释
        /// 传入的是普通的字典，对字典里的先获值，根据配置规则，处理后，所有字段设置后，返回
        /// </summary>
        /// <param name="inStr"></param>
        /// <returns></returns>
        protected string GetJsonStr(bool isClientSend, string inStr, TransProp transProp)
        {
            string result = string.Empty;
            // Parsing is not guarded, so text that is not a JSON object throws to the caller
            // instead of being returned unchanged.
            JObject JsonIn = Newtonsoft.Json.Linq.JObject.Parse(inStr);
            if(transProp!=null && JsonIn != null)
            {
                //需要转换字段的字段配置列表
                List<DataConfig> lstDataConfigTran = isClientSend ? transProp.lstDataConfigSend : transProp.lstDataConfigReceive;

                // Remapping happens only when IsTrans is exactly "true" and a list exists;
                // otherwise the input text passes through untouched.
                if (transProp.IsTrans == "true" && lstDataConfigTran!=null)
                {
                    // The output starts empty, so input fields without a DataConfig entry are
                    // dropped.
                    JObject JsonOut = new JObject();
                    foreach (DataConfig dataConfig in lstDataConfigTran)
                    {
                        // The direction swaps the names. With OldName "a" and NewName "b", client
                        // sending reads "a" and writes "b", while receiving reads "b" and writes
                        // "a".
                        string OldName = isClientSend?dataConfig.OldName:dataConfig.NewName;
                        string NewName =  isClientSend?dataConfig.NewName:dataConfig.OldName;
                        JToken Value = JsonIn[OldName];

                        //没有，设置默认值
                        if (Value == null && !(String.IsNullOrEmpty(dataConfig.DefaultValue)))
                        {
                            // Defaults become string tokens, so the conversions below parse them
                            // like any other string value.
                            Value = JToken.FromObject(dataConfig.DefaultValue);
                        }

                        if (Value != null)
                        {
                            // 如果已经有Mode定义时，先替换Mode后，再赋值进去。
                            try
                            {
                                // An exception in any case is caught per field, so one bad value
                                // skips only that field.
                                switch (dataConfig.DataType)
                                {
                                    case "string":
                                        //如果是枚举类型的
                                        if (!string.IsNullOrEmpty(dataConfig.DataMode))
                                        {
                                            // DataMode holds a JSON object used as a lookup table:
                                            // with DataMode {"1":"in","2":"out"}, an input value
                                            // "2" is written as "out".
                                            JObject modelObj = JObject.Parse(dataConfig.DataMode);
                                            JsonOut.Add(NewName, modelObj[Value.Value<string>()]);
                                        }
                                        //如果不是
                                        else
                                        {
                                            JsonOut.Add(NewName, Value.Value<string>());
                                        }

                                        break;
                                    case "DateTime":
                                        DateTime time = Convert.ToDateTime(Value.Value<string>());
                                        // The string is parsed with Convert.ToDateTime and
                                        // rewritten using DataMode as the format string.
                                        JsonOut.Add(NewName, time.ToString(dataConfig.DataMode));
                                        break;
                                    case "ImagePath":
                                        if (!String.IsNullOrEmpty(Value.Value<string>()))
                                        {
                                            // TrimEnd drops trailing slashes from the prefix only:
                                            // "img/" plus "/a.jpg" gives "img/a.jpg", but "img"
                                            // plus "a.jpg" gives "imga.jpg", since no slash is
                                            // ever added.
                                            JsonOut.Add(NewName, dataConfig.DataMode.TrimEnd('/') + Value.Value<string>());
                                        }
                                        else
                                        {
                                            JsonOut.Add(NewName, "");
                                        }
                                        break;
                                    case "double":
                                        {
                                            double res = Convert.ToDouble(Value.Value<string>());
                                            // DataMode is an optional multiplier that defaults to
                                            // 1: "12.5" with DataMode "100" gives 1250.
                                            double times = string.IsNullOrEmpty(dataConfig.DataMode) ? 1 : Convert.ToDouble(dataConfig.DataMode);
                                            res *= times;
                                            JsonOut.Add(NewName, res);
                                        }
                                        break;
                                    case "int":
                                        {
                                            double tempIntRes = Convert.ToDouble(Value.Value<string>());
                                            double times = string.IsNullOrEmpty(dataConfig.DataMode) ? 1 : Convert.ToDouble(dataConfig.DataMode);
                                            tempIntRes *= times;
                                            // Convert.ToInt32 rounds to the nearest integer with
                                            // ties to even, so 12.5 becomes 12 and 13.5 becomes
                                            // 14.
                                            JsonOut.Add(NewName, Convert.ToInt32(tempIntRes));
                                        }
                                        break;
                                    case "Array":
                                        // Array and Object tokens are copied as they are, with no
                                        // conversion.
                                        JsonOut.Add(NewName, Value);
                                        break;
                                    case "Object":
                                        JsonOut.Add(NewName, Value);
                                        break;
                                    default:
                                        // Unknown DataType values copy the value as a string.
                                        JsonOut.Add(NewName, Value.Value<string>());
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                LogFile.WriteErrorLogMessage("解析" + OldName + "到" + NewName + "异常" + ex.ToString());
                            }

                        }
                        else
                        {
                            // A field that is absent and has no default is left out of the output.
                            LogFile.WriteErrorLogMessage("解析" + OldName + "到" + NewName + "失败，" + OldName + "不存在");
                        }
                    }
                    result = JsonConvert.SerializeObject(JsonOut);
                }
                else
                {
                    result = inStr;
                }
            }
            else
            {
                result = inStr;
            }
            return result;
        }
}
}

/*
 * Forwards parking entry, exit and recognition-trigger events to one locally configured web
 * address as JSON over HTTP POST, and a JSON flag object from the config switches each kind of
 * event on or off. ProcessLocalParkingData is the entry point: it checks the flag for
 * request.requestName and hands the request to a per-event method. The two "Before" events post
 * synchronously and return the endpoint's parsed reply to the caller. The "After" events and
 * Trigger post on a background thread and return at once. All methods share localUrl, timeOutSet
 * and dicEnableFlag, which the constructor fills once, and every failure is logged and swallowed
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Util;
using ACS_Parking.Commons;
using ACS_Parking.Model;
using ACS_Parking.BLL;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RFInterfaceModel.LocalParkingData;
namespace RFInterfaceLib.LocalExtend
{
    /// <summary>
    /// The per-event methods are protected and virtual, so a subclass can change how a single event
    /// is sent and still keep the flag check in ProcessLocalParkingData.
    /// </summary>
    public class LocalUpLoadExtendClass
    {
        /// <summary>
        /// 本地web地址
        /// </summary>
        public string localUrl
        {
            get;
            set;
        }
        
        /// <summary>
        /// Passed as the timeout to every HttpPostInfo.Post call; it stays 2000 when the
        /// constructor gets no config.
        /// </summary>
        public int timeOutSet
        {
            get;
            set;
        }

        /// <summary>
        /// Maps a requestName to whether that event is forwarded; a name missing from the map
        /// counts as disabled.
        /// </summary>
        public Dictionary<string, bool> dicEnableFlag
        {
            get;
            set;
        }

        /// <summary>
        /// The defaults are set before the config is read, so a null config, or an exception part
        /// way through, still leaves an empty URL, a 2000 timeout and a usable map, though the map
        /// may be only partly filled.
        /// </summary>
        public LocalUpLoadExtendClass(LocalUpLoadExtendConfigXml xmlConfig)
        {
            try
            {
                localUrl = "";
                timeOutSet = 2000;
                dicEnableFlag = new Dictionary<string, bool>();
                if (xmlConfig != null)
                {
                    localUrl = xmlConfig.LocalUrl;
                    timeOutSet = xmlConfig.TimeOutSet;
                    if (!string.IsNullOrEmpty(xmlConfig.EnableFlag))
                    {
                        LogFile.WriteLogMessage("解析本地接口扩展功能使能...");
                        // EnableFlag must be a JSON object with integer values; for example
                        // {"BeforeIn":1,"AfterIn":0} gives BeforeIn=true and AfterIn=false. Only
                        // the value 1 enables an event.
                        JObject objData = JObject.Parse(xmlConfig.EnableFlag);
                        if(objData != null)
                        {
                            foreach(KeyValuePair<string, JToken> item in objData)
                            {
                                // A value that cannot convert to int throws here; the outer catch
                                // logs it, and only the flags read before it stay in the map.
                                dicEnableFlag.Add(item.Key,item.Value.Value<int>() == 1);                                    
                            }                               
                        }                          
                    }
                    else
                    {
                        LogFile.WriteLogMessage("未启用本地接口扩展功能使能：");                          
                    }
               
                }
            }
            catch (Exception xcp)
            {
                LogFile.WriteErrorLogMessage("初始化本地接口扩展异常！" + xcp.ToString());
            }
        }


        /// <summary>
        /// 处理本地数据，默认扫描
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public virtual LocalInOrOutResponse ProcessLocalParkingData(LocalInOrOutRequest request)
        {
            LocalInOrOutResponse localRsp = new LocalInOrOutResponse();
            try
            {
                LogFile.WriteLogMessage("开始处理本地数据：" + request.requestName);
                // Only an event whose flag is present and true reaches the switch; disabled names
                // and unknown names get the empty response built above.
                if (this.dicEnableFlag.ContainsKey(request.requestName) && this.dicEnableFlag[request.requestName] == true)
                {
                    // Only BeforeIn and BeforeOut replace localRsp. The other cases start a
                    // background send and leave the fresh default object, so the caller cannot see
                    // how they turn out.
                    switch (request.requestName)
                    {
                        case "BeforeIn":
                            localRsp = ProcessBeforeIn(request);
                            break;
                        case "AfterIn":
                            ProcessAfterIn(request);
                            break;
                        case "BeforeOut":
                            localRsp = ProcessBeforeOut(request);
                            break;
                        case "AfterOut":
                            ProcessAfterOut(request);
                            break;
                        case "Trigger":
                            ProcessTrigger(request);
                            break;

                    }
                }
                else
                {
                    LogFile.WriteLogMessage("处理本地数据未启用：" + request.requestName + "直接跳过");
                }
                
            }
            catch (Exception xcp)
            {
                // Any exception, including one from a null request, is logged here, and the
                // default response is still returned.
                LogFile.WriteErrorLogMessage("发送本地数据异常" + xcp.ToString());
            }
            return localRsp;
        }




      


        /// <summary>
        /// Serializes the whole request, posts it to localUrl and blocks until a reply arrives or
        /// the timeout ends. An empty reply, or one that fails to deserialize, leaves the default
        /// response, because localRsp is replaced only after a successful parse.
        /// </summary>
        protected virtual LocalInOrOutResponse ProcessBeforeIn(LocalInOrOutRequest request)
        {
            LocalInOrOutResponse localRsp = new LocalInOrOutResponse();
            try
            {
                string req = Newtonsoft.Json.JsonConvert.SerializeObject(request);
                
                LogFile.WriteLogMessage("发送进场前数据:" + req);
                string strTemp = Util.HttpPostInfo.Post(this.localUrl, req, this.timeOutSet, null);
                LogFile.WriteLogMessage("发送进场前数据,返回:"+strTemp);
                if(!string.IsNullOrEmpty(strTemp))
                {
                    localRsp = Newtonsoft.Json.JsonConvert.DeserializeObject<LocalInOrOutResponse>(strTemp);
                }
            }
            catch (Exception xcp)
            {
                LogFile.WriteErrorLogMessage("处理进场前数据异常" + xcp.ToString());
            }
            return localRsp;
        }





        protected virtual void ProcessAfterIn(LocalInOrOutRequest request)
        {
            try
            {
                // The thread is a background thread, so a pending send does not keep the process
                // alive at shutdown. Each call starts its own thread, so several sends can run at
                // the same time.
                Thread thread = new Thread(new ParameterizedThreadStart(this.SendAfterIn))
                                {
                                    IsBackground = true
                                };
                thread.Start(request);
            }
            catch (Exception xcp)
            {
                LogFile.WriteErrorLogMessage("处理进场后数据线程异常" + xcp.ToString());
            }
        }

        /// <summary>
        /// Runs on the thread started by ProcessAfterIn and receives the request as an object; the
        /// reply is only logged and reaches no caller.
        /// </summary>
        void SendAfterIn(object request)
        {
            try
            {
                string req = Newtonsoft.Json.JsonConvert.SerializeObject(request);
                
                LogFile.WriteLogMessage("发送进场后数据:" + req);
                string strTemp = Util.HttpPostInfo.Post(this.localUrl, req, this.timeOutSet, null);
                LogFile.WriteLogMessage("发送进场后数据返回:" + strTemp);
            }
            catch (Exception xcp)
            {
                LogFile.WriteErrorLogMessage("发送进场后数据异常" + xcp.ToString());
            }
        }

        /// <summary>
        /// Uses the same post-and-parse steps, URL and timeout as ProcessBeforeIn, so the only
        /// thing that tells the endpoint which event it got is the serialized request.
        /// </summary>
        protected virtual LocalInOrOutResponse ProcessBeforeOut(LocalInOrOutRequest request)
        {
            LocalInOrOutResponse localRsp = new LocalInOrOutResponse();
            try
            {
                string req = Newtonsoft.Json.JsonConvert.SerializeObject(request);
                
                LogFile.WriteLogMessage("发送出场前数据:" + req);
                string strTemp = Util.HttpPostInfo.Post(this.localUrl, req, this.timeOutSet, null);
                LogFile.WriteLogMessage("发送出场前数据,返回:" + strTemp);
                if(!string.IsNullOrEmpty(strTemp))
                {
                    localRsp = Newtonsoft.Json.JsonConvert.DeserializeObject<LocalInOrOutResponse>(strTemp);
                }
            }
            catch (Exception xcp)
            {
                LogFile.WriteErrorLogMessage("处理出场前数据异常" + xcp.ToString());
            }
            return localRsp;
        }







        /// <summary>
        /// 本地上报出场后数据
        /// </summary>
        /// <param name="request"></param>
        protected virtual void ProcessAfterOut(LocalInOrOutRequest request)
        {
            try
            {
                // Works like ProcessAfterIn: it starts one background thread per call to run
                // SendAfterOut and returns at once.
                Thread thread = new Thread(new ParameterizedThreadStart(this.SendAfterOut))
                {
                    IsBackground = true
                };
                thread.Start(request);
            }
            catch (Exception xcp)
            {
                LogFile.WriteErrorLogMessage("处理出场后数据线程异常" + xcp.ToString());
            }
        }

        /// <summary>
        /// Exceptions on this thread must be caught here, because no caller is waiting to catch
        /// them.
        /// </summary>
        void SendAfterOut(object request)
        {
            try
            {
                string req = Newtonsoft.Json.JsonConvert.SerializeObject(request);
              
                LogFile.WriteLogMessage("发送出场后数据:" + req);
                string strTemp = Util.HttpPostInfo.Post(this.localUrl, req, this.timeOutSet, null);
                LogFile.WriteLogMessage("发送出场后数据返回:" + strTemp);
            }
            catch (Exception xcp)
            {
                LogFile.WriteErrorLogMessage("发送出场后数据异常" + xcp.ToString());
            }
        }


        public virtual bool IsUseAppointmentMoney(string carCode, DateTime inTime, DateTime outTime, out decimal money)
        {
            bool bReturn = false;
            money = 0;
            try
            {

            }
            catch (Exception xcp)
            {
                LogFile.WriteErrorLogMessage("处理预约金额异常" + xcp.ToString());
            }
            return bReturn;
        }



        /// <summary>
        ///  识别触发后 上传
        /// </summary>
        /// <param name="request"></param>
        protected virtual void ProcessTrigger(LocalInOrOutRequest request)
        {
            try
            {
                // Recognition-trigger data is sent the same fire-and-forget way as the After
                // events.
                Thread thread = new Thread(new ParameterizedThreadStart(this.SendTrigger))
                {
                    IsBackground = true
                };
                thread.Start(request);
            }
            catch (Exception xcp)
            {
                LogFile.WriteErrorLogMessage("处理识别触发数据线程异常" + xcp.ToString());
            }
        }

        void SendTrigger(object request)
        {
            try
            {
                string req = Newtonsoft.Json.JsonConvert.SerializeObject(request);
                
                LogFile.WriteLogMessage("发送识别触发数据:" + req);
                string strTemp = Util.HttpPostInfo.Post(this.localUrl, req, this.timeOutSet, null);
                LogFile.WriteLogMessage("发送识别触发数据返回:" + strTemp);
            }
            catch (Exception xcp)
            {
                LogFile.WriteErrorLogMessage("发送识别触发数据异常" + xcp.ToString());
            }
        }




       


    }
}

/*
 * Forwards vehicle event data through ProcessPost, which enriches the incoming JSON before sending
 * it. For AfterIn and AfterOut events it adds the totals of space counts across all external
 * parking lots. It adds a channel name when an in or out channel ID is present, and then posts the
 * result with HttpSend under the request name. If type is 1 and the send returns nothing, the
 * payload is stored as a not-uploaded record. DoWork just returns an empty string.
 */
using System;
using System.Collections.Generic;
using Util;
using ACS_Parking.Commons;
using ACS_Parking.BLL;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace RFInterfaceLib.Services
{
    /// <summary>
    /// 转发车辆相关信息
    /// 为各种本地化处理对接提供统一方式
    /// </summary>
    public class LocalDataTransService : IWebService
    {
        /// <summary>
        /// 构造 
        /// </summary>
        public LocalDataTransService(TransProp transProp, IPackage package)
            : base(transProp, package)
        {
            
        }
        /// <summary>
        /// 获取URL
        /// </summary>
        /// <returns></returns>
        public override string GetUrl()
        {
            return base.GetUrl();
        }

        /// <summary>
        /// 处理post请求
        /// </summary>
        /// <returns></returns>
        public override string ProcessPost(string request)
        {
            string res = string.Empty;
            try
            {
                Newtonsoft.Json.Linq.JObject data = Newtonsoft.Json.Linq.JObject.Parse(request);

                // requestName is passed on to HttpSend, and type decides below whether a failed
                // send is recorded.
                string requestName = data["requestName"].Value<string>();
                string strType = data["type"].Value<string>();

                if (requestName == "AfterIn" || requestName == "AfterOut")
                {
                    // Waits one second before reading the counts, which holds up the caller for
                    // that time.
                    System.Threading.Thread.Sleep(1000);
                    int totalNum = 0;
                    int totalStopNum = 0;
                    int totalRemainNum = 0;
                    
                    tc_parkinglotinfo BLLParkinglotinfo = new tc_parkinglotinfo();
                    List<ACS_Parking.Model.tc_parkinglotinfo> parkinglotinfoModelList = BLLParkinglotinfo.GetExternalParkingLotModelList();
                    if (parkinglotinfoModelList != null && parkinglotinfoModelList.Count > 0)
                    {
                        foreach (ACS_Parking.Model.tc_parkinglotinfo obj in parkinglotinfoModelList)
                        {
                            // Sums over every external lot, for example lots with 100 and 50
                            // spaces give totalNum 150; CountCw, StopCw and PrepCw feed totalNum,
                            // totalStopNum and totalRemainNum.
                            totalNum += obj.CountCw;
                            totalStopNum += obj.StopCw;
                            totalRemainNum += obj.PrepCw;
                        }
                    }

                    // JObject.Add throws if the request already contains these keys, which stops
                    // the whole send and returns an empty string.
                    data.Add("totalNum", totalNum);
                    data.Add("totalStopNum", totalStopNum);
                    data.Add("totalRemainNum", totalRemainNum);
                }

                //添加对应通道对应名称
                string strChannelName = string.Empty;
                tc_channel BLL_tc_channel = new tc_channel();
                // inChannelId takes precedence, and outChannelId is used only when inChannelId is
                // absent or empty; a non-numeric ID throws and nothing is sent.
                if (data["inChannelId"] != null && !string.IsNullOrEmpty(data["inChannelId"].Value<string>()))
                {
                    int intChannelId=Convert.ToInt32(data["inChannelId"].Value<string>());
                    strChannelName = BLL_tc_channel.Get_ChannelName(intChannelId);
                }
                else if (data["outChannelId"] != null && !string.IsNullOrEmpty(data["outChannelId"].Value<string>()))
                {
                    int intChannelId = Convert.ToInt32(data["outChannelId"].Value<string>());
                    strChannelName = BLL_tc_channel.Get_ChannelName(intChannelId);
                }
                // The channelName key is added only when a name was found.
                if (!string.IsNullOrEmpty(strChannelName))
                {
                    data.Add("channelName",strChannelName);
                }
               

                string strData = Newtonsoft.Json.JsonConvert.SerializeObject(data);

                //发送数据
                res = RFInterfaceLib.HttpClient.HttpSend(requestName, strData);

                // Only type 1 messages with an empty reply are kept in
                // tc_notuploadinterfacerecords, together with the exact serialized payload and the
                // current time.
                if (strType == "1" && string.IsNullOrEmpty(res))
                {
                    tc_notuploadinterfacerecords BLLNotUploadInterfaceRecords = new tc_notuploadinterfacerecords();
                    ACS_Parking.Model.tc_notuploadinterfacerecords model = new ACS_Parking.Model.tc_notuploadinterfacerecords();

                    model.SerialData = strData;
                    model.AddDate = DateTime.Now;
                    BLLNotUploadInterfaceRecords.Add(model);
                }
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("内部实时数据推送异常" + ex.ToString());
            }

            return res;
        }

        /// <summary>
        /// 可能版本实际生产不存在该类业务
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public override string DoWork(string request)
        {
            return "";
        }
    }
}

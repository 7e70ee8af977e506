/*
 * Gives a terminal, identified by its station number, the full list of channels: id, name,
 * direction and charge rule. The station check only decides whether to answer; the channel list is
 * not filtered by station. Codes: 0 data returned, 1 unknown station, 2 no channels, -1 exception.
 */
using System;
using System.Collections.Generic;
using System.Web;

using ACS_Parking.Model;
using ACS_Parking.Commons;
using ACS_SocketLib;
using ACS_Parking.Commons.VideoRecognition;
using ACS_Parking.Commons.CommonData;
using ACS_Parking.Commons.Fun;
using ACS_Parking.Commons.Print;
using Newtonsoft.Json;
using Util;

namespace RFInterfaceLib.Services
{
    public class GetChannelInfoService : RFInterfaceLib.Services.IWebService
    {
        public GetChannelInfoService(TransProp transProp, IPackage package)
            : base(transProp, package)
        {
        }

        public override string GetUrl()
        {
            return base.GetUrl();
        }

        public override string ProcessPost(string request)
        {
            return base.ProcessPost(request);
        }

        public override string DoWork(string request)
        {
            string jsonResponse = "";
            int resCode = -1;
            string resMsg = "";
            RFInterfaceModel.Response.GetChannelInfoResponse response = new RFInterfaceModel.Response.GetChannelInfoResponse();
            try
            {
                LogFile.WriteLogMessage("进出通道查询，请求：" + request);
                RFInterfaceModel.Request.GetChannelInfoRequest jsonRequest = JsonConvert.DeserializeObject<RFInterfaceModel.Request.GetChannelInfoRequest>(request);

                ACS_Parking.BLL.tc_channel channelBLL = new ACS_Parking.BLL.tc_channel();
                // A request body that deserializes to null throws here and gives -1.
                string deviceSerialNumber = jsonRequest.stationNo;
                ACS_Parking.BLL.pb_station stationBLL = new ACS_Parking.BLL.pb_station();
                // The station counts as valid only when Get_DeviceIDByStationNo returns an id
                // above zero.
                if (stationBLL.Get_DeviceIDByStationNo(deviceSerialNumber) > 0)
                {
                    // An empty filter string reads every channel.
                    List<ACS_Parking.Model.tc_channel> lstChannel = channelBLL.GetModelList("");
                    if (lstChannel != null && lstChannel.Count > 0)
                    {
                        #region
                        List<RFInterfaceModel.ChannelInfoClass> lstChannelInfo = new List<RFInterfaceModel.ChannelInfoClass>();
                        foreach (ACS_Parking.Model.tc_channel tcChannel in lstChannel)
                        {
                            // Each channel is copied into a ChannelInfoClass, so only these four
                            // fields reach the serialized response.
                            RFInterfaceModel.ChannelInfoClass channelItem = new RFInterfaceModel.ChannelInfoClass();
                            channelItem.channelID = tcChannel.ChannelID;
                            channelItem.channelName = tcChannel.ChannelName;
                            channelItem.inOrOut = tcChannel.InOrOut;
                            channelItem.chargeRuleID = tcChannel.ChargeRuleID;
                            lstChannelInfo.Add(channelItem);
                        }
                        resCode = 0;
                        resMsg = "成功";
                        // channelList is set only on success; every other code leaves it at the
                        // response default.
                        response.channelList = lstChannelInfo;
                        #endregion
                    }
                    else { resCode = 2; resMsg = "未查询到数据"; }
                }
                else
                {
                    resCode = 1;
                    resMsg = "无效的终端号";
                }
            }
            catch (Exception ex)
            {
                resCode = -1;
                resMsg = "进出通道查询失败";
                LogFile.WriteErrorLogMessage("进出通道查询，返回异常：" + ex.ToString());
            }
            try
            {
                response.resCode = resCode;
                response.resMsg = resMsg;
                jsonResponse = JsonConvert.SerializeObject(response);
                LogFile.WriteLogMessage("进出通道查询，返回：" + jsonResponse + ";msg:" + resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("进出通道查询，严重异常：" + ex.ToString());
            }
            return jsonResponse;
        }
    }
}

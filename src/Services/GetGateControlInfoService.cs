/*
 * Controls a barrier gate for a channel on request. It validates the control type, then finds the
 * channel's camera view to learn the lane's CameraType. It builds an OperateGateData and passes it
 * either to the server side or to the client side through ACS_SocketLib. Any error text the send
 * call writes back is returned in resMsg.
 */
using System;
using System.Collections.Generic;
using ACS_Parking.BLL;
using ACS_Parking.Commons;
using ACS_Parking.Commons.CommonData;
using ACS_Parking.Commons.VideoRecognition;
using ACS_Parking.Model;
using ACS_SocketLib;
using Newtonsoft.Json;
using RFInterfaceModel.Response;
using Util;

namespace RFInterfaceLib.Services
{
    public class GetGateControlInfoService : RFInterfaceLib.Services.IWebService
    {
        /// <summary>
        /// Senders and the view BLL are created with each service instance and reused across its
        /// DoWork calls.
        /// </summary>
        ACS_SocketLib.Send_ServiceMessage send = new ACS_SocketLib.Send_ServiceMessage();
        ACS_SocketLib.Send_ClientMessage sendClient = new ACS_SocketLib.Send_ClientMessage();
        ACS_Parking.BLL.view_camerabychannel bllview_camerabychannel = new ACS_Parking.BLL.view_camerabychannel();

        public GetGateControlInfoService(TransProp transProp, IPackage package)
            : base(transProp, package)
        {
        }

        public override string DoWork(string request)
        {
            string jsonResponse = "";
            int resCode = -1;
            string resMsg = "";
            GetGateControlInfoResponse response = new GetGateControlInfoResponse();

            try
            {
                LogFile.WriteLogMessage("道闸控制服务，请求：" + request);
                RFInterfaceModel.Request.GetGateControlInfoRequest jsonRequest = JsonConvert.DeserializeObject<RFInterfaceModel.Request.GetGateControlInfoRequest>(request);
                string message = "";
                if (CheckInput(jsonRequest, out message))
                {
                    ACS_Parking.Model.view_camerabychannel model = null;
                    // channelID is concatenated into the filter, and only the first matching
                    // camera row is used.
                    List<ACS_Parking.Model.view_camerabychannel> listCamera = bllview_camerabychannel.GetModelList("ChannelID=" + jsonRequest.channelID);
                    if (listCamera != null && listCamera.Count > 0)
                        model = listCamera[0];
                    if (model != null)
                    {
                        //20171228：软件人工闸操作计数无实质作用,记录无法追溯,改成系统账号操作
                        int userID = !string.IsNullOrEmpty(jsonRequest.userID) ? int.Parse(jsonRequest.userID) : 999997;//开闸操作员
                        OperateGateData tcGateControlRecords = new OperateGateData(
                                   jsonRequest.channelID,
                                   userID,
                                   (OpenGateType)Enum.Parse(typeof(OpenGateType), jsonRequest.controlType.ToString()),
                                   jsonRequest.reason
                               );
                        Util.LogFile.WriteLogMessage((1 == model.CameraType ? "无人值守" : "有人值守") + "处理开闸请求");
                        // CameraType 1 is sent with SendOperateGateToServer, and any other value
                        // with Send_Client_OperateGateData. Both take the record by ref, so
                        // error_message can be read afterwards.
                        bool isSuccess = 1 == model.CameraType ? send.SendOperateGateToServer(ref tcGateControlRecords) : sendClient.Send_Client_OperateGateData(ref tcGateControlRecords);
                        if (isSuccess)
                        {
                            resCode = 0;
                            resMsg = "成功";
                        }
                        else
                        {
                            resCode = 2;
                            // A failed send with no error_message falls back to the generic
                            // failure text.
                            resMsg = !string.IsNullOrEmpty(tcGateControlRecords.error_message) ? tcGateControlRecords.error_message : "控制道闸失败";
                        }
                    }
                    else { resCode = 1; resMsg = "入参错误:找不到通道信息"; }
                }
                else { resCode = 1; resMsg = "入参错误:" + message; }
            }
            catch (Exception ex)
            {
                resCode = -1;
                resMsg = "道闸控制服务异常";
                LogFile.WriteErrorLogMessage("道闸控制服务，返回异常：" + ex.ToString());
            }
            try
            {
                response.resCode = resCode;
                response.resMsg = resMsg;
                jsonResponse = JsonConvert.SerializeObject(response);
                LogFile.WriteLogMessage("道闸控制服务，返回：" + jsonResponse + ";msg:" + resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("道闸控制服务，严重异常：" + ex.ToString());
            }
            return jsonResponse;
        }

        /// <summary>
        /// 检查入参
        /// </summary>
        /// <param name="jsonRequest"></param>
        /// <param name="message">出参说明</param>
        /// <returns></returns>
        private bool CheckInput(RFInterfaceModel.Request.GetGateControlInfoRequest jsonRequest, out string message)
        {
            // CheckInput returns false with a reason for a null request or an unsupported type, so
            // 0, 5 and anything above 6 are refused. DoWork then answers code 1 with the reason
            // appended to its prefix.
            if (jsonRequest == null)
            {
                message = "入参无法转为对应实体对象";
                return false;
            }
            else if (jsonRequest.controlType != 1 && jsonRequest.controlType != 2 && jsonRequest.controlType != 3 && jsonRequest.controlType != 4 && jsonRequest.controlType != 6)
            {
                message = "不存在的道闸控制类型";
                return false;
            }
            else
            {
                message = "";
                return true;
            }
        }
    }
}

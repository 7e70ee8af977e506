/*
 * Answers a device's configuration download. It finds the station by stationNumber, reads the
 * shared mobile settings row and returns both in one JSON response. The first try fills resCode,
 * resMsg and the response fields. The second try serializes the response with whatever codes were
 * reached, so the caller gets JSON with an error code rather than an exception.
 */
using System;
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
    public class DownLoadInfoService : RFInterfaceLib.Services.IWebService
    {
        public DownLoadInfoService(TransProp transProp, IPackage package)
            : base(transProp, package)
        {
        }

        /// <summary>
        /// GetUrl and ProcessPost only hand over to the IWebService base.
        /// </summary>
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
            // Codes: 0 means success. 1 means an empty or unknown station number, or missing
            // shared settings. -1 means any exception, including a request body that deserializes
            // to null.
            int resCode = -1;
            string resMsg = "";
            
            ACS_Parking.BLL.pb_station bllpb_station = new ACS_Parking.BLL.pb_station();  //设备信息
            ACS_Parking.BLL.tc_mobileinfo bllmobile = new ACS_Parking.BLL.tc_mobileinfo(); //重要配置信息
            RFInterfaceModel.Response.DownLoadInfoResponse response = new RFInterfaceModel.Response.DownLoadInfoResponse();
            try
            {
                LogFile.WriteLogMessage("设备信息下载，请求：" + request);
                RFInterfaceModel.Request.DownLoadInfoRequest jsonRequest = JsonConvert.DeserializeObject<RFInterfaceModel.Request.DownLoadInfoRequest>(request);
                string deviceSerialNumber = jsonRequest.stationNumber;
                if (!string.IsNullOrEmpty(deviceSerialNumber))
                {
                    ACS_Parking.Model.pb_station model = bllpb_station.GetModelBySerialNumber(deviceSerialNumber);
                    // The shared settings always come from the row with id 1, whatever the
                    // station. The row is read before the station result is checked.
                    ACS_Parking.Model.tc_mobileinfo moblieInfo = bllmobile.GetModel(1);

                    if (model != null)
                    {
                        if (moblieInfo != null)
                        {
                            resCode = 0;
                            resMsg = "成功";
                            response.stationNo = model.StationNo;
                            response.stationDesc = model.StationDesc;
                            // Nullable flags that are null are sent as 0.
                            response.isPrintBill = moblieInfo.IsPrintBill != null ? moblieInfo.IsPrintBill.Value : 0;
                            response.isSupportDiscount = moblieInfo.IsSupportDiscount != null ? moblieInfo.IsSupportDiscount.Value : 0;
                            response.isUseCard = moblieInfo.IsUseCard != null ? moblieInfo.IsUseCard.Value : 0;
                            response.billTitle = moblieInfo.BillTitle;
                            response.billEnd = moblieInfo.BillEnd;
                            response.chargeRuleDesc = moblieInfo.ChargeInfo;
                            response.mainUIDesc = moblieInfo.MainInfo;
                        }
                        else
                        {
                            // Checked only after the station was found, so an unknown station
                            // reports the station message even when the shared row is also
                            // missing.
                            resCode = 1;
                            resMsg = "未找到对应设备公共信息";
                        }
                    }
                    else
                    {
                        resCode = 1;
                        resMsg = "未找到对应终端号的设备信息";
                    }
                }
                else { resCode = 1; resMsg = "终端号不能为空"; }
            }
            catch (Exception ex)
            {
                resCode = -1;
                resMsg = "设备信息下载失败";
                LogFile.WriteErrorLogMessage("设备信息下载，返回异常：" + ex.ToString());
            }
            try
            {
                response.resCode = resCode;
                response.resMsg = resMsg;
                // If serialization fails, the method returns the empty string it started with.
                jsonResponse = JsonConvert.SerializeObject(response);
                LogFile.WriteLogMessage("设备信息下载，返回：" + jsonResponse + ";msg:" + resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("设备信息下载，严重异常：" + ex.ToString());
            }
            return jsonResponse;
        }
    }
}

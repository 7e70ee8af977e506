/*
 * Hands a registered terminal the car park id and the aliyun storage settings held in
 * ConfigInfo.publicParam. The terminal is accepted only when its station number resolves to a
 * device id above zero. Codes: 0 settings returned, 1 unknown station, -1 exception. A null
 * request body throws while reading stationNo and lands in the -1 branch.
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
    public class GetSystemParamInfoService : RFInterfaceLib.Services.IWebService
    {
        public GetSystemParamInfoService(TransProp transProp, IPackage package)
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
            RFInterfaceModel.Response.GetSystemParamInfoResponse response = new RFInterfaceModel.Response.GetSystemParamInfoResponse();
            try
            {
                LogFile.WriteLogMessage("查询系统参数，请求：" + request);
                RFInterfaceModel.Request.GetSystemParamInfoRequest jsonRequest = JsonConvert.DeserializeObject<RFInterfaceModel.Request.GetSystemParamInfoRequest>(request);
                string deviceSerialNumber = jsonRequest.stationNo;
                ACS_Parking.BLL.pb_station stationBLL = new ACS_Parking.BLL.pb_station();
                if (stationBLL.Get_DeviceIDByStationNo(deviceSerialNumber) > 0)
                {
                    resCode = 0;
                    resMsg = "成功";
                    // Values are copied from publicParam as they stand at the time of the request.
                    response.carParkID = ConfigInfo.publicParam.xb_car_park_id;
                    response.aliyunAccessKeyId = ConfigInfo.publicParam.aliyun_accessKeyId;
                    response.aliyunAccessKeySecret = ConfigInfo.publicParam.aliyun_accessKeySecret;
                    response.aliyunEndPoint = ConfigInfo.publicParam.aliyun_endPoint;
                    response.aliyunBucketName = ConfigInfo.publicParam.aliyun_bucketName;
                    response.aliyunParkingEntranceDir = ConfigInfo.publicParam.aliyun_parkingEntranceDir;
                    response.aliyunparkingDepartureDir = ConfigInfo.publicParam.aliyun_parkingDepartureDir;
                }
                else
                {
                    // On code 1 none of the settings fields are filled in.
                    resCode = 1;
                    resMsg = "无效的终端号";
                }
            }
            catch (Exception ex)
            {
                resCode = -1;
                resMsg = "查询系统参数失败";
                LogFile.WriteErrorLogMessage("查询系统参数，返回异常：" + ex.ToString());
            }
            try
            {
                response.resCode = resCode;
                response.resMsg = resMsg;
                jsonResponse = JsonConvert.SerializeObject(response);
                // Unlike the other services, only the code and message are logged, so the returned
                // key values are not written to the log.
                LogFile.WriteLogMessage("查询系统参数，返回码：" + resCode + ";msg:" + resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("查询系统参数，严重异常：" + ex.ToString());
            }
            return jsonResponse;
        }
    }
}

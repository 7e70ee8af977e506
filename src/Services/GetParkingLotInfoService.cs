/*
 * Reports overall and per-lot parking space counts. One call fills the totals: its return value is
 * the remaining spaces, and its out parameters give the total and the occupied count. Each parking
 * lot row is then mapped to a ParkingLotData entry. There is no station check, so the only failure
 * code is -1 when an exception occurs. GetUrl and ProcessPost only defer to the base class.
 */
using System;
using System.Collections.Generic;
using ACS_Parking.BLL;
using ACS_Parking.Model;
using Newtonsoft.Json;
using RFInterfaceModel.Request;
using RFInterfaceModel.Response;
using Util;

namespace RFInterfaceLib.Services
{
    public class GetParkingLotInfoService : IWebService
    {
        public GetParkingLotInfoService(TransProp transProp, IPackage package)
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
            string result = "";
            int resCode = -1;
            string resMsg = "";
            GetParkingLotInfoResponse response = new GetParkingLotInfoResponse();
            try
            {
                LogFile.WriteLogMessage("查询车场信息接口服务，请求：" + request);

                //业务
                //① 	解析请求的JSON串
                GetParkingLotInfoRequest jsonRequest = JsonConvert.DeserializeObject<GetParkingLotInfoRequest>(request);

                ACS_Parking.BLL.tc_parkinglotinfo bllParkingLotInfo = new ACS_Parking.BLL.tc_parkinglotinfo();

                //② 	调用业务接口进行数据查询
                int total = 0;
                int totalRem = 0;
                int totalCw = 0;
                // The return value is the remaining count, while total and totalCw come back
                // through the out parameters and feed totalNum and totalStopNum.
                totalRem = bllParkingLotInfo.GetExternalParkingLotSpareBerth(out total, out totalCw);

                response.totalNum = total;
                response.totalRemainNum = totalRem;
                response.totalStopNum = totalCw;


                //如果涉及到多个车场，则要通过遍历处理
                List<ParkingLotData> parkingLotInfo = new List<ParkingLotData>();


                List<ACS_Parking.Model.tc_parkinglotinfo> listParkingInfo = bllParkingLotInfo.GetModelList("");
                // With no lots found, parkingLotInfo stays an empty list rather than null.
                if (listParkingInfo != null && listParkingInfo.Count > 0)
                {
                    //查询器各停车场
                    listParkingInfo.ForEach(item =>
                    {
                        ParkingLotData pl = new ParkingLotData();
                        pl.parkingLotId = item.RecordId;
                        pl.parkingLotName = item.ParkingLotName;
                        pl.totalNum = item.CountCw;
                        // Per lot, PrepCw supplies the remaining count and StopCw the occupied
                        // count, matching the order of the totals above.
                        pl.totalRemainNum = item.PrepCw;
                        pl.totalStopNum = item.StopCw;
                        parkingLotInfo.Add(pl);
                    });
                }

                response.parkingLotInfo = parkingLotInfo;
                // Success is reported even when no lots exist, because only an exception changes
                // resCode.
                resCode = 0;
                resMsg = "查询车场信息成功";

            }
            catch (Exception ex)
            {
                resCode = -1;
                resMsg = "查询车场信息失败";
                LogFile.WriteErrorLogMessage("查询车场信息接口服务，返回异常：" + ex.ToString());
            }
            try
            {
                response.resCode = resCode;
                response.resMsg = resMsg;
                // Serialization runs in its own try, so a failure here returns "" rather than
                // throwing.
                result = JsonConvert.SerializeObject(response);
                LogFile.WriteLogMessage("查询车场信息接口服务，返回：" + result + ";msg:" + resMsg);

            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("查询车场信息接口服务，严重异常：" + ex.ToString());
            }

            return result;
        }
    }
}

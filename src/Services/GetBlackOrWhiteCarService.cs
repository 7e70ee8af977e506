/*
 * Looks up a plate in the car white-info table and reports its list type and validity window. Only
 * rows whose isDelete is 0 or null count, and when several rows match only the first is used.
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
using RFInterfaceModel.Request;
using RFInterfaceModel.Response;

namespace RFInterfaceLib.Services
{
    public class GetBlackOrWhiteCarService : RFInterfaceLib.Services.IWebService
    {
        public GetBlackOrWhiteCarService(TransProp transProp, IPackage package)
            : base(transProp, package)
        {
        }

        public override string DoWork(string request)
        {
            string jsonResponse = "";
            int resCode = -1;
            string resMsg = "";
            GetBlackOrWhiteCarResponse response = new GetBlackOrWhiteCarResponse();
      
            try
            {
                LogFile.WriteLogMessage("查询黑白名单，请求：" + request);
                GetBlackOrWhiteCarRequest jsonRequest = JsonConvert.DeserializeObject<GetBlackOrWhiteCarRequest>(request);
                ACS_Parking.BLL.tc_usercarcodewhiteinfo userbll = new ACS_Parking.BLL.tc_usercarcodewhiteinfo();
                // The plate is echoed before the lookup, so it appears in every response,
                // including failures.
                response.carCode = jsonRequest.carCode;
                // The plate goes into the filter text with single quotes doubled. A null plate
                // becomes an empty string, which matches only rows with an empty CarCode.
                List<ACS_Parking.Model.tc_usercarcodewhiteinfo> modelList = userbll.GetModelList(" CarCode='" + (jsonRequest.carCode ?? "").Replace("'", "''") + "'  and (isDelete=0 or isDelete is null)");
                if (modelList != null && modelList.Count > 0)
                {
                    // Type 4 gets a fixed, very wide window instead of the row's StartTime and
                    // EndTime.
                    if (4 == modelList[0].Type)
                    {
                        response.beginTime = "2000-01-01 00:00:00";
                        response.endTime = "2200-01-01 00:00:00";
                    }
                    else
                    {
                        response.beginTime = modelList[0].StartTime.ToString("yyyy-MM-dd HH:mm:ss");
                        response.endTime = modelList[0].EndTime.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    response.note = !string.IsNullOrEmpty(modelList[0].Remarks1) ? modelList[0].Remarks1 : "";
                    // Type.Value throws when the row's Type is null. The catch then sets -1 and
                    // resMsg stays empty, while the time fields already set remain in the
                    // response.
                    response.type = modelList[0].Type.Value;
                    resCode = 0;
                    resMsg = "成功";
                }
                else
                {
                    // Code 1 means no live row matched the plate; the type and time fields are
                    // left at the response defaults.
                    resCode = 1;
                    resMsg = "该车不属于黑白名单";
                }
            }
            catch (Exception ex)
            {
                resCode = -1;
                LogFile.WriteErrorLogMessage("查询黑白名单，返回异常：" + ex.ToString());
            }
            try
            {
                response.resCode = resCode;
                response.resMsg = resMsg;
                jsonResponse = JsonConvert.SerializeObject(response);
                LogFile.WriteLogMessage("查询黑白名单，返回：" + jsonResponse + ";msg:" + resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("查询黑白名单，严重异常：" + ex.ToString());
            }
            return jsonResponse;
        }
    }
}

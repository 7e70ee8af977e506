/*
 * Fuzzy-searches plates through QueryCarCodeClass.Get_CarCode_DataSetSplit and returns each match
 * with its Crdtm time. Input checks run before the query. Codes: 0 found, 1 exception, 2 no-plate
 * text, 3 too short, 4 nothing found. The response is then serialized in a separate step, as in
 * the other services.
 */
using System;
using System.Web;

using ACS_Parking.Model;
using ACS_Parking.Commons;
using ACS_SocketLib;
using ACS_Parking.Commons.VideoRecognition;
using ACS_Parking.Commons.CommonData;
using ACS_Parking.Commons.Fun;
using System.Data;
using ACS_Parking.Commons.Print;
using Newtonsoft.Json;
using Util;
using RFInterfaceModel;

namespace RFInterfaceLib.Services
{
    public class GetCarCodesService : RFInterfaceLib.Services.IWebService
    {
        public GetCarCodesService(TransProp transProp, IPackage package)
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
            RFInterfaceModel.Response.GetCarCodesResponse response = new RFInterfaceModel.Response.GetCarCodesResponse();
            try
            {
                LogFile.WriteLogMessage("模糊查询车牌号,请求：" + request);
                RFInterfaceModel.Request.GetCarCodesRequest jsonRequest = JsonConvert.DeserializeObject<RFInterfaceModel.Request.GetCarCodesRequest>(request);
                string carCode = jsonRequest.carCode;
                // A null carCode throws here and gives code 1. A one-character input such as "A"
                // gives code 3.
                if (carCode.Length < 2)
                {
                    resCode = 3;
                    resMsg = "车牌至少输入两位！";
                }
                else if (carCode == "无车牌")
                {
                    resCode = 2;
                    resMsg = "不支持无车牌查找！";
                }
                else
                {
                    DataSet ds = QueryCarCodeClass.Get_CarCode_DataSetSplit(carCode);
                   if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                   {
                       // Rows are returned in the order the dataset holds them.
                       for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                       {
                           CarInfoClass carinfo = new CarInfoClass();
                           carinfo.carCode = ds.Tables[0].Rows[i]["CarCode"].ToString();
                           // Convert.ToDateTime throws on a DBNull or an unparsable Crdtm. Rows
                           // already added stay in carCodes, but the response then carries code 1.
                           carinfo.inTime = Convert.ToDateTime(ds.Tables[0].Rows[i]["Crdtm"]).ToString("yyyy-MM-dd HH:mm:ss");
                           response.carCodes.Add(carinfo);
                       }
                       resCode = 0;
                       resMsg = "成功";
                   }
                   else 
                   {
                       // Code 4 covers both a null dataset and a dataset with no rows.
                       resCode = 4;
                       resMsg = "未找到车牌信息！";
                   }
                }
            }
            catch (Exception ex)
            {
                resCode = 1;
                resMsg = "模糊查询车牌号失败";
                LogFile.WriteErrorLogMessage("模糊查询车牌号,异常：" + ex.ToString());
            }
            try
            {
                response.resCode = resCode;
                response.resMsg = resMsg;
                jsonResponse = JsonConvert.SerializeObject(response);
                LogFile.WriteLogMessage("模糊查询车牌号，返回：" + jsonResponse + ";msg:" + resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("模糊查询车牌号，严重异常：" + ex.ToString());
            }
            return jsonResponse;
        }
    }
}

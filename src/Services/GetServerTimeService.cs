/*
 * Replies with the server's local clock so a caller can align its own time. It follows the same
 * two-step pattern as the other services: fill the codes in one try, then serialize in another.
 */
using System;
using ACS_Parking.Model;
using ACS_Parking.Commons.Fun;
using Newtonsoft.Json;
using Util;
using ACS_SocketLib;

namespace RFInterfaceLib.Services
{
    public class GetServerTimeService : RFInterfaceLib.Services.IWebService
    {
        public GetServerTimeService(TransProp transProp, IPackage package)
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
            RFInterfaceModel.Response.GetServerTimeResponse response = new RFInterfaceModel.Response.GetServerTimeResponse();
            try
            {
                LogFile.WriteLogMessage("同步时间，请求：" + request);
                // The request's content is not used, but it is still deserialized, so malformed
                // JSON gives -1 and no serverTime.
                RFInterfaceModel.Request.GetServerTimeRequest jsonRequest = JsonConvert.DeserializeObject<RFInterfaceModel.Request.GetServerTimeRequest>(request);
                
                // DateTime.Now is local time, and the string carries no offset or zone.
                response.serverTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                resCode = 0;
                resMsg = "同步时间成功";
            }
            catch (Exception ex)
            {
                resCode = -1;
                resMsg = "同步时间失败";
                LogFile.WriteErrorLogMessage("同步时间，返回异常：" + ex.ToString());
            }
            try
            {
                response.resCode = resCode;
                response.resMsg = resMsg;
                jsonResponse = JsonConvert.SerializeObject(response);
                LogFile.WriteLogMessage("同步时间，返回：" + jsonResponse + ";msg:" + resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("同步时间，严重异常：" + ex.ToString());
            }
            return jsonResponse;
        }
    }
}

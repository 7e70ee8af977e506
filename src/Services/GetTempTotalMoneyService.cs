/*
 * Computes the parking fee for a temporary car between two given times. DoWork parses beginTime
 * and endTime and takes the charge rule assigned to the entry channel from the cached rule list.
 * It asks JiSCost.Money for the amount and returns it in hundredths as an integer, with resCode 0
 * on success and -1 on any exception.
 */
using System;
using ACS_Parking.BLL;
using ACS_Parking.Commons;
using Newtonsoft.Json;
using RFInterfaceModel;
using RFInterfaceModel.Request;
using RFInterfaceModel.Response;
using Util;

namespace RFInterfaceLib.Services
{
    /// <summary>
    /// 计算临时车计费总金额
    /// </summary>
    public class GetTempTotalMoneyService : IWebService
    {
        /// <summary>
        /// 构造 
        /// </summary>
        public GetTempTotalMoneyService(TransProp transProp, IPackage package)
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

            return base.ProcessPost(request); 
        }

        public override string DoWork(string request)
        {
            string res = "";
            int resCode = -1;
            string resMsg = "";

            GetTempTotalMoneyResponse jsonResponse = new GetTempTotalMoneyResponse();

            try
            {
                LogFile.WriteLogMessage("计算临时车计费总金额接口，请求：" + request);
                GetTempTotalMoneyRequest jsonRequest = JsonConvert.DeserializeObject<GetTempTotalMoneyRequest>(request);

                tc_channel bllChannel = new tc_channel();
                // Both times must parse; a missing or malformed one throws and yields resCode -1
                // with no amount.
                DateTime dtStartTime = DateTime.Parse(jsonRequest.beginTime);
                DateTime dtEndTime = DateTime.Parse(jsonRequest.endTime);
                //临时收费规则计费规则
                int RuleId = bllChannel.GetInChannelChargeRuleID();
                // The rule is taken from TableDataCache rather than read again, and Find returns
                // null when the ID is not in the cache.
                ACS_Parking.Model.tc_chargerule model = TableDataCache.AllChargeruleList.Find(b => b.ChargeRuleID == RuleId);

                decimal MoneyTemp = PakingVideo_ParkingCharge.JiSCost.Money(dtStartTime, dtEndTime,model,0,null,null, PakingVideo_ParkingCharge.HolidayApiUtilReturn.NotAChary);
                // The amount is multiplied by 100 and truncated toward zero, for example 12.345
                // becomes 1234.
                jsonResponse.totalMoney = (int)(MoneyTemp * 100);

                resCode = 0;
                resMsg = "计算临时车计费总金额成功";
            }
            catch (Exception ex)
            {
                resCode = -1;
                resMsg = "计算临时车计费总金额失败";
                LogFile.WriteErrorLogMessage("计算临时车计费总金额接口，返回异常：" + ex.ToString());
            }

            // A failure while serializing leaves res empty.
            try
            {
                jsonResponse.resCode = resCode;
                jsonResponse.resMsg = resMsg;

                res = JsonConvert.SerializeObject(jsonResponse);
                LogFile.WriteLogMessage("查询车场信息接口服务，返回：" + res + ";msg:" + resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("查询车场信息接口服务，严重异常：" + ex.ToString());
            }

            return res;
        }
    }
}

/*
 * Answers a query for discount rules. The request's stationNo must resolve to a positive device
 * id. The general relief rules for kinds "1,2,3,4" are then mapped to DiscountRule entries, whose
 * amount depends on the rule kind. The outcome is reported in resCode and resMsg: 0 for success, 1
 * for an invalid station, 2 for no rules and -1 for an exception. GetUrl and ProcessPost only
 * defer to the base class.
 */
using System;
using System.Collections.Generic;
using ACS_Parking.Model;
using ACS_Parking.BLL;
using RFInterfaceModel.Response;
using RFInterfaceModel.Request;
using Util;
using Newtonsoft.Json;
using RFInterfaceModel;
using pb_station = ACS_Parking.BLL.pb_station;

namespace RFInterfaceLib.Services
{
    public class GetDiscountRuleInfoService : IWebService
    {
        public GetDiscountRuleInfoService(TransProp transProp, IPackage package)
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
            // The result stays -1 unless one of the branches below sets it.
            int resCode = -1;
            string resMsg = "";
            GetDiscountRuleInfoResponse response = new GetDiscountRuleInfoResponse();

            try
            {
                LogFile.WriteLogMessage("查询选项型优惠减免规则，请求：" + request);

                //业务
                //① 	解析请求的JSON串
                GetDiscountRuleInfoRequest jsonRequest = JsonConvert.DeserializeObject<GetDiscountRuleInfoRequest>(request);

                string deviceNo = jsonRequest.stationNo;
                pb_station bllStation = new pb_station();
                // A device id of zero or less marks the station number as invalid.
                if ((bllStation.Get_DeviceIDByStationNo(deviceNo)) > 0)
                {

                    //② 	调用减免服务查询减免信息
                    ACS_Parking.BLL.tc_Charge_JM bllcJM = new ACS_Parking.BLL.tc_Charge_JM();
                    //查询通用减免： 
                    List<ACS_Parking.Model.tc_Charge_JM> listGeneralReliefModel = bllcJM.GetGeneralReliefList("1,2,3,4");
                    if (listGeneralReliefModel != null && listGeneralReliefModel.Count > 0)
                    {
                        List<DiscountRule> drList = new List<DiscountRule>();
                        foreach (var item in listGeneralReliefModel)
                        {
                            DiscountRule dr = new DiscountRule();
                            dr.discountRuleId = item.JMTypeId;
                            dr.discountRuleName = item.JMTypeName;
                            dr.discountType = item.JMKind.Value;
                            // Kinds other than 2, 3 and 4 are still listed, but with
                            // discountAmounts left unassigned.
                            switch (dr.discountType)
                            {
                                //时间型
                                case 2:
                                    // The ToString check maps an empty value, such as a null
                                    // nullable, to 0 before converting.
                                    dr.discountAmounts = Convert.ToDouble(string.IsNullOrEmpty(item.JMTime.ToString()) ? 0 : item.JMTime);
                                    break;
                                //折扣型
                                case 3:
                                    dr.discountAmounts = Convert.ToDouble(string.IsNullOrEmpty(item.JMDiscount.ToString()) ? 0 : item.JMDiscount);
                                    break;
                                //金额型
                                case 4:
                                    // Money amounts are multiplied by 100, so 5.5 is sent as 550.
                                    dr.discountAmounts = Convert.ToDouble(string.IsNullOrEmpty(item.JMMoney.ToString()) ? 0 : item.JMMoney * 100);
                                    break;
                            }
                            drList.Add(dr);
                        }
                        resCode = 0;
                        resMsg = "成功";
                        response.discountList = drList;
                    }
                    else
                    {
                        resCode = 2;
                        resMsg = "未查询到数据";
                    }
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
                resMsg = "查询选项型优惠减免规则失败";
                LogFile.WriteErrorLogMessage("查询选项型优惠减免规则，返回异常：" + ex.ToString());
            }
            // Serializing in a separate try means a failure here leaves result as "" instead of
            // throwing out of DoWork.
            try
            {
                response.resCode = resCode;
                response.resMsg = resMsg;
                result = JsonConvert.SerializeObject(response);
                // The full response JSON is written to the log.
                LogFile.WriteLogMessage("查询选项型优惠减免规则，返回：" + result + ";msg:" + resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("查询选项型优惠减免规则，严重异常：" + ex.ToString());
            }
            return result;
        }
    }
}

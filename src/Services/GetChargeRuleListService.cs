/*
 * Returns the charge rules with UserType 1 to a terminal identified by its station number. DoWork
 * checks the station number, loads the matching rules and encodes each rule's data as hex through
 * HolidayApiUtil. It answers with a JSON list and a resCode: 0 for success, 1 for an unknown
 * station, 2 for no rules and -1 for an exception. GetUrl and ProcessPost only defer to the base
 * class.
 */
using System;
using System.Collections.Generic;
using ACS_Parking.BLL;
using Newtonsoft.Json;
using RFInterfaceModel;
using RFInterfaceModel.Request;
using RFInterfaceModel.Response;
using Util;

namespace RFInterfaceLib.Services
{
    /// <summary>
    /// 获取临停收费规则信息
    /// </summary>
    public class GetChargeRuleListService : IWebService
    {
        /// <summary>
        /// 构造 
        /// </summary>
        public GetChargeRuleListService(TransProp transProp, IPackage package)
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

            GetChargeRuleListResponse jsonResponse = new GetChargeRuleListResponse();

            try
            {
                LogFile.WriteLogMessage("获取临停收费规则信息，请求：" + request);
                GetChargeRuleListRequest jsonRequest = JsonConvert.DeserializeObject<GetChargeRuleListRequest>(request);

                tc_chargerule BLLChargerule = new tc_chargerule();
                // A null request throws here and ends as resCode -1.
                string strStationNo = jsonRequest.stationNo;//终端号

                pb_station BLLpb_station = new pb_station();
                // The station counts as valid only when the lookup returns a device ID greater
                // than zero.
                if (BLLpb_station.Get_DeviceIDByStationNo(strStationNo) > 0)
                {
                    List<ACS_Parking.Model.tc_chargerule> ChargeruleList
                        = BLLChargerule.GetModelList("UserType=1");
                    if (ChargeruleList != null && ChargeruleList.Count > 0)
                    {
                        List<ChargeRuleInfoClass> chargeRuleList = new List<ChargeRuleInfoClass>();
                        foreach (ACS_Parking.Model.tc_chargerule item in ChargeruleList)
                        {
                            // Rules whose data comes back null are skipped rather than failing the
                            // whole request.
                            byte[] chargeRule = PakingVideo_ParkingCharge.HolidayApiUtil.GetChargeRuleData(item);
                            if (chargeRule == null)
                                continue;
                            ChargeRuleInfoClass chargeRuleTemp = new ChargeRuleInfoClass();
                            chargeRuleTemp.chargeRuleID = item.ChargeRuleID;
                            chargeRuleTemp.chargeRuleName = item.ChargeRuleName;
                            // The whole byte array is converted, using its full length.
                            chargeRuleTemp.chargeRuleDataHex = PakingVideo_ParkingCharge.HolidayApiUtil.ByteToHexStr(chargeRule, chargeRule.Length);

                            chargeRuleList.Add(chargeRuleTemp);
                        }

                        // Success is reported even if every rule was skipped; in that case the
                        // list is empty.
                        resCode = 0;
                        resMsg = "成功";

                        jsonResponse.chargeRuleList = chargeRuleList;
                    }
                    else
                    {
                        // resCode 2 means the query itself returned no rules, not that the
                        // conversion dropped them.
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
                resMsg = "获取临停收费规则信息失败";
                LogFile.WriteErrorLogMessage("获取临停收费规则信息，返回异常：" + ex.ToString());
            }

            // Serialization has its own guard; if it fails, an empty string is returned.
            try
            {
                jsonResponse.resCode = resCode;
                jsonResponse.resMsg = resMsg;

                res = JsonConvert.SerializeObject(jsonResponse);
                LogFile.WriteLogMessage("获取临停收费规则信息，返回：" + res + ";msg:" + resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("获取临停收费规则信息，严重异常：" + ex.ToString());
            }

            return res;
        }
    }
}

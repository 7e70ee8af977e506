/*
 * Looks up a long-term vehicle by plate and, when its charge rule's ChargeNo is 10003 or 10005,
 * returns its validity period and periodic rule details. Rule details for 10003 come from parsing
 * the rule's AllFilesName text; 10005 gets fixed values. Result codes are 0 success, 1 no
 * long-term user, 2 any other rule and -1 exception.
 */
using System;
using System.Linq;
using Util;
using RFInterfaceModel;
using RFInterfaceModel.Request;
using RFInterfaceModel.Response;
using Newtonsoft.Json;
using ACS_Parking.Commons.DataCommand;
using ACS_Parking.BLL;
using ACS_Parking.Model;

namespace RFInterfaceLib.Services
{
    public class GetLongUserInfoService:IWebService
    {
        public GetLongUserInfoService(TransProp transProp, IPackage package)
            : base(transProp, package)
		{
        }

        /// <summary>
        /// Only DoWork is overridden here; URL and POST handling come from the base class.
        /// </summary>
        public override string DoWork(string request)
        {
            string response = "";
            int resCode = -1;
            string resMsg = "";
            GetLongUserInfoResponse res = new GetLongUserInfoResponse();
            try
            {
                LogFile.WriteLogMessage("查询长期车，请求："+request);

                GetLongUserInfoRequest req = JsonConvert.DeserializeObject<GetLongUserInfoRequest>(request);

                ACS_Parking.BLL.tc_userinfo bll = new ACS_Parking.BLL.tc_userinfo();
                ACS_Parking.BLL.tc_chargerule ruleBll = new ACS_Parking.BLL.tc_chargerule();

                res.carCode = req.carCode;

                var model = bll.GetModelByCarCode(req.carCode);

                if(model!=null)
                {
                    // A missing rule, like a ChargeNo other than 10003 or 10005, gives resCode 2.
                    var ruleModel = ruleBll.GetModel(model.ChargeRuleID);

                    if (ruleModel!=null&&(ruleModel.ChargeNo == 10003 || ruleModel.ChargeNo == 10005))
                    {
                        // The start is fixed to the start of its day and the end to the last
                        // second of its day, so whole days are covered.
                        res.beginTime = model.Bgndt.ToString("yyyy-MM-dd 00:00:00");
                        res.endTime = model.Enddt.ToString("yyyy-MM-dd 23:59:59");

                        res.rule = new PeriodicChargeRuleInfo();
                        res.rule.ruleID = ruleModel.ChargeRuleID.ToString();
                        res.rule.ruleName = ruleModel.ChargeRuleName;

                        // AllFilesName must have a second '|' segment of comma-separated fields,
                        // or indexing throws and the result is resCode -1. For 10003, field 0 is
                        // an amount in yuan sent as cents ("150.5" becomes 15050) and field 1 is
                        // the count. Field 3 is read as the type only when AllFilesName contains
                        // "ChargeRuleType".
                        string rule = ruleModel.AllFilesName.Split('|')[1];
                        if (ruleModel.ChargeNo == 10003)
                        {                          
                            res.rule.ruleAmount = (int)(100 * decimal.Parse(rule.Split(',')[0]));
                            res.rule.ruleCount =int.Parse(rule.Split(',')[1]);
                            if (ruleModel.AllFilesName.Contains("ChargeRuleType"))
                            {
                                res.rule.ruleType = int.Parse(rule.Split(',')[3]);
                            }
                        }
                        else if (ruleModel.ChargeNo == 10005)
                        {
                            // Rule 10005 always reports these fixed type, count and amount values.
                            res.rule.ruleType = 2;
                            res.rule.ruleCount = 600;
                            res.rule.ruleAmount = 0;
                        }

                        resCode = 0;
                        resMsg = "成功";
                    }
                    else
                    {
                        resCode = 2;
                        resMsg = "该车的收费规则无需操作";
                    }
                }
                else
                {
                    resCode = 1;
                    resMsg = "该车不属于长期车";
                }
            }
            catch (Exception ex)
            {
                // resMsg is not set here, so the response carries whatever message was set before
                // the exception, usually empty.
                resCode = -1;
                LogFile.WriteErrorLogMessage("查询长期车，返回异常：" + ex.ToString());
            }
            try
            {
                res.resCode = resCode;
                res.resMsg = resMsg;
                response = JsonConvert.SerializeObject(res);
                LogFile.WriteLogMessage("查询长期车，返回：" + response+";msg:"+resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("查询长期车，严重异常：" + ex.ToString());
            }
            return response;
        }
    }
}

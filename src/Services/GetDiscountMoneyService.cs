/*
 * Computes the total reduction that a list of coupons or discount rules would give a vehicle in
 * the lot. DoWork finds the in-lot record by serial or plate and recomputes the fee with
 * HolidaysMoney.GetReceivableAmount. It refuses when the fee differs from the request, when
 * earlier payment periods exist or when there is a prepayment. Otherwise GetTotalJMMoney feeds the
 * items through ReliefOnline and returns the total in cents plus per-item details. Every failure
 * uses resCode -1 with its own message.
 */
using System;
using System.Collections.Generic;
using PakingVideo_ParkingCharge;
using ACS_SocketLib;
using ACS_Parking.DBUtility;
using ACS_Parking.Commons.DataCommand;
using ACS_Parking.Commons;
using Newtonsoft.Json;
using Util;
using ACS_Parking.Model;
using ACS_Parking.Commons.CommonInterface;
using RFInterfaceModel;
using ACS_Parking.BLL;
using RFInterfaceModel.Request;
using RFInterfaceModel.Response;
using ACS_SocketLib.Entity;

namespace RFInterfaceLib.Services
{
    public class GetDiscountMoneyService:IWebService
    {
        public GetDiscountMoneyService(TransProp transProp, IPackage package)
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
        /// <summary>
        /// Returns the serialized GetDiscountMoneyResponse, or an empty string if serialization
        /// fails.
        /// </summary>
        public override string DoWork(string request)
        {
            string response="";
            int resCode = -1;
            string resMsg = "";
            GetDiscountMoneyResponse res = new GetDiscountMoneyResponse();
            try
            {
                LogFile.WriteLogMessage("查询减免金额，请求：" + request);

                GetDiscountMoneyRequest req = JsonConvert.DeserializeObject<GetDiscountMoneyRequest>(request);

                ACS_Parking.BLL.tc_usercrdtm_in bll = new ACS_Parking.BLL.tc_usercrdtm_in();             

                ParkingChargeClass pclass = new ParkingChargeClass();
                HolidaysMoney holiday = new HolidaysMoney();             
                
                //获取查询参数
                string serial = CommonClass.ProcessScjSerial(req.serial);
                string carCode = req.carCode;             
                // Requested charge in cents converted to yuan, e.g. 800 becomes 8.00.
                decimal chargeMoney = req.chargeMoney * 1.0m / 100; //应缴停车费
                DateTime payTime = DateTime.Parse(req.payTime);

                 //查询的结果集
                ACS_Parking.Model.tc_usercrdtm_in model = null;               
                // Request values are echoed before the lookup, so failure responses carry them
                // too. The raw serial is echoed, not the processed one.
                res.serial = req.serial;
                res.carCode = req.carCode;
                res.chargeMoney = req.chargeMoney;
                res.inTime = req.inTime;
                res.payTime = req.payTime;

                // When neither serial nor a real plate is given, the message set in the else
                // branch stops the later "not found" message from replacing it.
                if (!string.IsNullOrEmpty(serial))
                {
                    model = bll.GetModelBySerial(serial);                 
                }
                else if (!string.IsNullOrEmpty(carCode)&&carCode!="无车牌")
                {
                    // This lookup matches CarCode only, unlike AddChargeInfoService, which also
                    // tries CarCode2.
                    model = bll.GetModelByCarCode(carCode);              
                }
                else
                {  
                    resCode = -1;
                    resMsg = "错误的输入格式";
                }

                if (model != null)
                {
                    //减免后停车费（默认即为不减免）
                    if (chargeMoney>0)
                    {
                        decimal totalMoney = 0;
                        decimal hclMoney = 0;
                        decimal jmsfMoney = 0;
                        decimal mcdMoney = 0;
                        int ticketType = -1;
                        string description = "";
                        List<DateTime> elapsedList = new List<DateTime>();
                        decimal historyChargeMoney = 0;
                        decimal preChargeMoney = 0;
                        decimal surplusFreeTime = 0;
                        //获取停车费
                        var txfMoney = holiday.GetReceivableAmount(model, payTime, ref totalMoney, ref hclMoney, ref jmsfMoney, ref mcdMoney, ref ticketType, ref description, ref elapsedList, ref historyChargeMoney, ref preChargeMoney, ref surplusFreeTime, 0);

                        // Exact decimal match between the request and the fee recomputed at
                        // payTime.
                        if (chargeMoney == txfMoney)
                        {
                            //检查二次缴费
                            if (elapsedList != null && elapsedList.Count > 0)
                            {
                                resCode = -1;
                                resMsg = "二次缴费不允许减免" ;
                            }
                            else if(preChargeMoney>0)
                            {
                                resCode = -1;
                                resMsg = "存在预缴金额不允许减免";

                            }
                            else
                            {
                                List<DiscountClass> detialJMList;
                                // The total is in yuan and is turned into whole cents by
                                // truncation, so 3.456 becomes 345.
                                res.JMMoney = (int)(GetTotalJMMoney(model, chargeMoney, jmsfMoney + hclMoney, payTime, req.queryJMList, out detialJMList) * 100);                               

                                res.detialJMList = detialJMList;

                                resCode = 0;
                                resMsg = "成功";
                               
                            }
                        }                     
                        else
                        {
                            resCode = -1;
                            resMsg = "总金额校验不一致";
                        }                       
                    }
                    else
                    {
                        resCode = -1;
                        resMsg = "应收为0不能减免";
                    }    
                }
                else if (string.IsNullOrEmpty(resMsg))
                {
                    resCode = -1;
                    resMsg = "未找到对应的场内记录实体";
                }  
            }
            catch (Exception ex)
            {
                resCode = -1;
                resMsg = "查询减免金额失败";
                LogFile.WriteErrorLogMessage("查询减免金额，返回异常：" + ex.ToString());
            }
            // Separate try so a serialization failure is logged rather than thrown.
            try
            {
                res.resCode = resCode;
                res.resMsg = resMsg;
                response = JsonConvert.SerializeObject(res);
                LogFile.WriteLogMessage("查询车牌信息，返回：" + response+";msg:"+resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("查询车牌信息，严重异常：" + ex.ToString());
            }
            return response;
        }

        /// <summary>
        /// Builds one ReliefOnline from the record, charge, earlier charges and pay time, adds
        /// every queried item, then reads the total and the recorded reliefs. A null or empty
        /// queryJMList returns 0 with an empty detail list, which is always assigned.
        /// </summary>
        private decimal GetTotalJMMoney(ACS_Parking.Model.tc_usercrdtm_in model,decimal chargeMoney,decimal hisChargeMoney, DateTime payTime,List<DiscountClass> queryJMList,out List<DiscountClass> detialJMList)
        {
            decimal totalJMMoney = 0;

            ACS_Parking.BLL.tc_Charge_JM jmBll = new ACS_Parking.BLL.tc_Charge_JM();          

            detialJMList = new List<DiscountClass>();
            ReliefOnline rManager = new ReliefOnline(model, chargeMoney, hisChargeMoney, payTime,999997,0);
            if (queryJMList != null&&queryJMList.Count>0)
            {
                foreach (var item in queryJMList)
                {
                    string errorCode="";
                    int discountKind = item.discountRuleId;
                    switch (discountKind)
                    {
                        case 0:
                            //扫券优惠
                            string errCode = item.discountCode;
                            string error="";
                            errorCode = rManager.Process_BarCode(item.discountCode, ref errCode, ref error);
                            // A rejected coupon is only logged; the loop continues with the next
                            // item.
                            LogFile.WriteLogMessage("优惠券："+item.discountCode+";errorCode:"+errorCode+";"+error);
                            break;
                        default:
                            rManager.AddReliefInfo(item.discountRuleId);
                            break;
                    }               
                    

                }

                // RefreshTime runs once after all items are added, before totalJMMoney is read.
                rManager.RefreshTime();
            
                //值是元
                totalJMMoney = rManager.totalJMMoney;
                //记录的优惠规则
                if (rManager.MallConsumerReliefModelList!=null&&rManager.MallConsumerReliefModelList.Count>0)
                {
                    foreach (var item in rManager.MallConsumerReliefModelList)
                    {
                        DiscountClass detailModel = new DiscountClass();
                        // Only entries whose CardTypeID is 4 keep their JMTypeID as the rule id.
                        // All others get 0 and skip the rule-type lookup.
                        detailModel.discountRuleId = item.CardTypeID == 4 ? item.JMTypeID : 0;
                        if (detailModel.discountRuleId != 0)
                        {
                            //查看规则的类型
                            var jmModel = jmBll.GetModel(detailModel.discountRuleId);
                            // An unknown rule id reports discountType -1.
                            if (jmModel != null)
                                detailModel.discountType = jmModel.JMKind.Value;
                            else
                                detailModel.discountType = -1;
                        }
                        
                        detailModel.discountCode = item.JMNumber;

                        detailModel.discountValueTime = item.JMTime.ToString();
                        // Relief money is converted back to cents as text, truncating, so 2.50
                        // becomes "250".
                        detailModel.discountValueMoney = ((int)(item.JMMoney * 100)).ToString();

                        detialJMList.Add(detailModel);
                    }
                }                
            }  

            return totalJMMoney;

        }       

    }
}

/*
 * Records a payment for a vehicle that is still in the lot. It deserializes the request, converts
 * cent amounts to yuan and finds the in-lot record by serial or plate. It then requires that paid
 * plus reduction equals the charge, and that the charge equals the fee recomputed by
 * HolidaysMoney.GetReceivableAmount. Coupons or custom reductions are applied through ReliefOnline
 * before ParkingChargeClass.Save_BusinessByCarCode stores the payment. A success starts background
 * notifications and saves reduction records. Each outcome becomes a resCode and message in an
 * AddChargeInfoResponse.
 */
using System;
using System.Collections.Generic;
using ACS_SocketLib;
using ACS_Parking.DBUtility;
using PakingVideo_ParkingCharge;
using ACS_Parking.Commons.DataCommand;
using Newtonsoft.Json;
using ACS_Parking.Commons;
using Util;
using ACS_Parking.Model;
using ACS_Parking.Commons.CommonInterface;
using ACS_Parking.BLL;
using RFInterfaceModel.Request;
using RFInterfaceModel;
using RFInterfaceModel.Response;
using System.Threading.Tasks;
using ACS_SocketLib.Entity;
using System.Data.SqlClient;

namespace RFInterfaceLib.Services
{
    public class AddChargeInfoService:IWebService
    {
        public AddChargeInfoService(TransProp transProp, IPackage package)
            : base(transProp, package)
		{
        }
        /// <summary>
        /// GetUrl and ProcessPost only delegate to the base class; all request handling specific to
        /// this service is in DoWork.
        /// </summary>
        public override string GetUrl()
        {
            return base.GetUrl();
        }
        public override string ProcessPost(string request)
        {
            return base.ProcessPost(request);
        }   
        /// <summary>
        /// Result codes: 0 saved, 1 exception, 2 paid plus reduction differs from the charge, 3 no
        /// in-lot record, 4 recomputed fee differs, 5 save returned false, 6 unknown custom
        /// reduction type. The method does not throw; if serializing the response fails, the empty
        /// initial string is returned.
        /// </summary>
        public override string DoWork(string request)
        {
            string response="";
            int resCode = -1;
            string resMsg = "";
            AddChargeInfoResponse res = new AddChargeInfoResponse();
            try
            {
                LogFile.WriteLogMessage("添加收费信息,请求："+request);

                AddChargeInfoRequest req = JsonConvert.DeserializeObject<AddChargeInfoRequest>(request);
                //解析参数
                ParkingChargeClass pCharge = new ParkingChargeClass();
                HolidaysMoney holiday = new HolidaysMoney();
                ACS_Parking.BLL.tc_usercrdtm_in bll = new ACS_Parking.BLL.tc_usercrdtm_in();
                ACS_Parking.BLL.pb_station staBll = new ACS_Parking.BLL.pb_station();
                ACS_Parking.BLL.tc_Charge_JM jmBll = new ACS_Parking.BLL.tc_Charge_JM();               

                ACS_Parking.Model.tc_usercrdtm_in model_UserCrdtm_In = null;
                ReliefOnline mall = null;

                //解析缴费信息
                string serial = CommonClass.ProcessScjSerial(req.serial);
                string carCode = req.carCode;
                // Request amounts are in cents. Multiplying by 1/100 gives yuan, so 1250 becomes
                // 12.50.
                decimal paidMoney = req.paidMoney*(decimal)(1.0/100);
                decimal chargeMoney = req.chargeMoney * (decimal)(1.0/100);
                decimal JMMoney = req.JMMoney*(decimal)(1.0/100);                
                // A payTime that cannot be parsed throws and ends in resCode 1.
                DateTime payTime = DateTime.Parse(req.payTime);
                string chargeType = req.chargeType;
                string chargeSource = req.chargeSource;
                string chargeUserId = string.IsNullOrEmpty(req.userID)?"":req.userID;
                string stationNo = req.stationNo;
                // Station number is resolved to a device id, or 0 when no station is given. The id
                // is stored on the charge and used for reduction records.
                int stationId = !string.IsNullOrEmpty(stationNo) ? staBll.Get_DeviceIDByStationNo(stationNo) : 0;

                // A non-empty userID must be numeric; otherwise int.Parse throws and the result is
                // resCode 1.
                int chargeUserIdNum = string.IsNullOrEmpty(chargeUserId) ? 0 : int.Parse(chargeUserId);
                // This default reduction name is kept only when no coupon or custom reduction list
                // rebuilds it below.
                string jmName = JMMoney > 0 ? "接口减免@4" : "";

                //查询对应的场内记录
                if (!string.IsNullOrEmpty(serial))
                {
                    // Serial takes precedence. The plate is used only when the serial is empty and
                    // the plate is not the "无车牌" (no-plate) placeholder.
                    model_UserCrdtm_In = bll.GetModelBySerial(serial);
                }
                else if (!string.IsNullOrEmpty(carCode)&&carCode!="无车牌")
                {
                    // This lookup can match the plate in either CarCode or CarCode2.
                    model_UserCrdtm_In = bll.GetModelByCarCodeAndCarCode2(carCode);
                    //解决车牌颠倒
                    if (model_UserCrdtm_In != null && !carCode.Equals(model_UserCrdtm_In.CarCode) && carCode.Equals(model_UserCrdtm_In.CarCode2))
                    {
                        // Runs when the requested plate matched the secondary plate. The pair is
                        // swapped in the database and in memory, so the save uses the requested
                        // plate as CarCode. Example: stored CarCode A and CarCode2 B with request
                        // B ends as CarCode B and CarCode2 A.
                        LogFile.WriteLogMessage(string.Format("车牌{0}和{1}，进行切换", model_UserCrdtm_In.CarCode, model_UserCrdtm_In.CarCode2));

                        bll.ChangeCarCodeAndCarCode2ByCarCodeAndTime(model_UserCrdtm_In.CarCode, model_UserCrdtm_In.CarCode2, model_UserCrdtm_In.Crdtm);
                      
                        // Order matters: CarCode2 must take the old CarCode before CarCode is
                        // overwritten.
                        model_UserCrdtm_In.CarCode2 = model_UserCrdtm_In.CarCode; 
                        model_UserCrdtm_In.CarCode = carCode;
                        
                    }
                }                

                // A null record gives resCode 3.
                if (model_UserCrdtm_In != null)
                {
                    //验证先账户（实收+优惠券=应缴）
                    if (chargeMoney == paidMoney + JMMoney)
                    {
                        //查询应缴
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
                        // Reached only when the charge exactly equals paid plus reduction, e.g.
                        // 10.00 = 8.00 + 2.00. The fee is recomputed at payTime. hclMoney and
                        // jmsfMoney come back through ref and are summed for ReliefOnline below.
                        var txfMoney = holiday.GetReceivableAmount(model_UserCrdtm_In, payTime, ref totalMoney, ref hclMoney, ref jmsfMoney, ref mcdMoney, ref ticketType, ref description, ref elapsedList, ref historyChargeMoney, ref preChargeMoney, ref surplusFreeTime, 0);

                        // Exact decimal comparison. A request charge of 1250 cents must match a
                        // recomputed 12.50, or the result is resCode 4.
                        if (chargeMoney == txfMoney)
                        {
                            bool isCanSave = true;
                            string error = "";

                            #region 减免信息
                            //场外优惠券
                            if (req.chargeJMList != null && req.chargeJMList.Count > 0)
                            {
                                // The coupon list takes precedence; customizedChargeJMList is used
                                // only when the coupon list is null or empty.
                                mall = new ReliefOnline(model_UserCrdtm_In, chargeMoney, hclMoney + jmsfMoney, payTime,999997,0);
                                foreach (var item in req.chargeJMList)
                                {
                                    string errorCode="";
                                    int discountKind = item.discountRuleId;
                                    switch (discountKind)
                                    {
                                        // discountRuleId 0 marks a scanned coupon code handled by
                                        // Process_BarCode. Any other value is treated as a rule id
                                        // for AddReliefInfo. A rejected coupon is only logged and
                                        // does not stop the save.
                                        case 0:
                                            //扫券优惠
                                            string errCode = item.discountCode;
                                            string errorInfo="";
                                            errorCode = mall.Process_BarCode(item.discountCode, ref errCode, ref errorInfo);
                                            LogFile.WriteLogMessage("优惠券：" + item.discountCode + ";errorCode:" + errorCode + ";" + errorInfo);
                                            break;
                                        default:
                                            mall.AddReliefInfo(item.discountRuleId);
                                            break;
                                    }                                    
                                }

                                // RefreshTime runs once after all items are added. The reduction
                                // name is then rebuilt from an empty string, replacing the
                                // default.
                                mall.RefreshTime();
                                jmName = "";
                                mall.BuildReductionName(ref jmName);
                            }
                            else if (req.customizedChargeJMList != null && req.customizedChargeJMList.Count > 0)
                            {
                                mall = new ReliefOnline(model_UserCrdtm_In, chargeMoney, hclMoney + jmsfMoney, payTime,999997,0);
                                foreach (var item in req.customizedChargeJMList)
                                {
                                    var jmModel = jmBll.GetModelByJMKind(item.chargeJMType);
                                    if (jmModel != null)
                                    {
                                        // An empty chargeJMTime counts as 0 time. Non-numeric text
                                        // throws, giving resCode 1.
                                        decimal jmtime = !string.IsNullOrEmpty(item.chargeJMTime) ? decimal.Parse(item.chargeJMTime) : 0;
                                        //分转元
                                        decimal jmmoney = (decimal)(item.chargeJMMoney) * 1.0m / 100;
                                        //加优惠
                                        mall.AddLocalReliefInfo(jmModel.JMTypeId, jmModel.JMKind.Value, jmModel.JMTypeName, jmtime, jmmoney, jmmoney, item.chargeJMCode);
                                        // The name is rebuilt after each added item, so after the
                                        // loop it reflects every item.
                                        jmName = "";
                                        mall.BuildReductionName(ref jmName);
                                    }
                                    else
                                    {
                                        // An unknown reduction type aborts the loop and discards
                                        // mall, so no reduction records are written. The result is
                                        // resCode 6 with nothing saved.
                                        isCanSave = false;
                                        mall = null;
                                        error = "不存在的减免类型！" + item.chargeJMType;
                                        break;
                                    }

                                }
                            }
                            #endregion


                            if (isCanSave)
                            {
                                //保存收费信息
                                PakingVideo_ParkingCharge.ChargeClassModelEx model = new PakingVideo_ParkingCharge.ChargeClassModelEx();
                                // Extra fields passed to the save. When the request has no
                                // lastOutTime, LastOutTime falls back to a fixed default date.
                                model.IsInner = true;
                                model.ChargeSource = req.chargeSource;
                                model.DeviceId = stationId;
                                model.LastOutTime = !string.IsNullOrEmpty(req.lastOutTime)?DateTime.Parse(req.lastOutTime):new DateTime(1900,1,1);
                                model.InvoiceStatus = ACS_Parking.Commons.ConfigInfo.IsDefultInvoice?1:0;
                                model.InvoiceType = 2;

                                // The save uses the in-lot record's plate (after any swap), lane,
                                // lot, entry time and rule. chargeType must be numeric or
                                // int.Parse throws. The duration text comes from Get_StopTime. A
                                // false return gives resCode 5.
                                if (!pCharge.Save_BusinessByCarCode(0, paidMoney, JMMoney, jmName ,payTime, model_UserCrdtm_In.CarCode, chargeUserIdNum, int.Parse(chargeType), model_UserCrdtm_In.ChannelID, model_UserCrdtm_In.ParkingLotID, model_UserCrdtm_In.Crdtm, model_UserCrdtm_In.ChargeRuleID,Get_StopTime(payTime,model_UserCrdtm_In.Crdtm), "",chargeMoney,0,0, model,model_UserCrdtm_In.Serial))
                                {
                                    resCode = 5;
                                    resMsg = "保存收费记录失败";
                                }
                                else
                                {
                                    //保存成功
                                    resCode = 0;
                                    resMsg = "成功";

                                    //异步通知
                                    Task.Factory.StartNew(() =>
                                    {
                                        try
                                        {
                                            //通知客户端
                                            Send_ClientMessage clientM = new Send_ClientMessage();
                                            clientM.Send_Client_MobileChargeInfo(model_UserCrdtm_In.CarCode, model_UserCrdtm_In.Crdtm, payTime);
                                            //通知服务端
                                            Send_ServiceMessage serviceM = new Send_ServiceMessage();
                                            serviceM.SendChargeInfoSuccessInfo(model_UserCrdtm_In.CarCode, model_UserCrdtm_In.Crdtm, payTime);
                                        }
                                        catch (Exception ex)
                                        {
                                            LogFile.WriteErrorLogMessage("通知客户端开闸失败:" + ex);
                                        }
                                    });                                   

                                    // Reduction records are written with the new BusinessId only
                                    // when model.isExistsRecord is false after the save and a
                                    // ReliefOnline instance was built.
                                    if (!model.isExistsRecord)
                                    {
                                        if (mall != null )
                                        { 
                                            mall.SaveJMRecord(payTime, model.BusinessId, stationId);
                                        }                                      
                                    }
                                }
                            }
                            else
                            {
                                resCode = 6;
                                resMsg = error;
                            }
                  
                        }
                        else
                        {
                            resCode = 4;
                            resMsg = "缴费金额异常,请重新查询该车信息！";
                        }
                    }                     
                    else
                    {
                        resCode = 2;
                        resMsg = "实收金额+减免金额!=应收金额";
                    }
                   
                   
                }
                else
                {
                    resCode = 3;
                    resMsg = "未找到停车记录，不能缴费";
                }           
               
            }
            catch (Exception ex)
            {
                // Any exception during parsing, lookup or saving gives resCode 1. The detail goes
                // only to the error log.
                resCode = 1;
                resMsg = "上传缴费记录失败" ;
                LogFile.WriteErrorLogMessage("添加收费信息,异常：" + ex.ToString());
            }
            // Response serialization has its own try so a failure here is logged rather than
            // thrown.
            try
            {
                res.resCode = resCode;
                res.resMsg = resMsg;
                response = JsonConvert.SerializeObject(res);
                LogFile.WriteLogMessage("添加收费信息，返回：" + response+";msg:"+resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("添加收费信息，严重异常：" + ex.ToString());
            }
            return response;
        }

        /// <summary>
        ///  获取停车时长字符串
        /// </summary>
        /// <param name="CurrentTime">当前时间</param>
        /// <param name="InTime">进场时间</param>
        /// <returns>HH:mm</returns>
        private static string Get_StopTime(DateTime CurrentTime, DateTime InTime)
        {
            // Duration makes the argument order irrelevant. Smaller units are shown only when the
            // larger ones are zero. Examples: 1 day 2 h 5 min gives "1天2小时5分钟", 45 min gives
            // "45分钟", and 30 s gives "30秒". Seconds are dropped whenever minutes are nonzero.
            string ret = null;
            TimeSpan dt1 = new TimeSpan(CurrentTime.Ticks);
            TimeSpan dt2 = new TimeSpan(InTime.Ticks);
            TimeSpan span = dt1.Subtract(dt2).Duration();
            // Under one day, hours and minutes are shown. Zero hours collapses to minutes only,
            // and zero minutes collapses further to seconds.
            if (span.Days == 0)
            {
                ret = span.Hours.ToString() + "小时" + span.Minutes.ToString() + "分钟";
                if (span.Hours == 0)
                {
                    ret = span.Minutes.ToString() + "分钟";
                    if (span.Minutes == 0)
                    {

                        ret = span.Seconds.ToString() + "秒";

                    }
                }
            }
            else
            {

                ret = span.Days.ToString() + "天" + span.Hours.ToString() + "小时" + span.Minutes.ToString() + "分钟";
            }
            return ret;
        }      
    }
}

/*
 * Extends a long-term car's validity period from a JSON request. DoWork parses the end and pay
 * times, converts the amount from cents to yuan, and resolves the station number and user id. It
 * then looks up the car in tc_userinfo and renews it only when the requested end time is not
 * earlier than the current end. A successful renewal is also written to the user action log. As in
 * the query service, the code and message are kept in locals and serialized in a separate try
 * block.
 */
using System;
using Newtonsoft.Json;
using RFInterfaceModel;
using RFInterfaceModel.Request;
using RFInterfaceModel.Response;
using Util;
using ACS_Parking.BLL;
using ACS_Parking.Model;
using ACS_Parking.Commons;
using PakingVideo_ParkingCharge;
using System.Windows.Forms;
using ACS_Parking.BLL.Business;

namespace RFInterfaceLib.Services
{
    /// <summary>
    /// 长期车续费
    /// </summary>
    public class RenewalLongUserService : IWebService
    {
        public RenewalLongUserService(TransProp transProp, IPackage package)
            : base(transProp, package)
        {

        }

        public override string DoWork(string request)
        {
            string strResult = "";
            // Stays -1 when parsing or lookup throws, because the catch block sets only the
            // message.
            int nResCode = -1;
            string sResMsg = "";
            RenewalLongUserResponse response = new RenewalLongUserResponse();
            try
            {
                LogFile.WriteLogMessage("长期车续费,请求：" + request);

                #region 1 解析请求 ，并获取生成返回值的参数
                RenewalLongUserRequest renewalLongUserRequest=JsonConvert.DeserializeObject<RenewalLongUserRequest>(request);
                // DateTime.Parse throws on a malformed time, which sends control to the catch with
                // code -1.
                DateTime dtEndTime=DateTime.Parse(renewalLongUserRequest.endTime);
                DateTime dtPayTime= DateTime.Parse(renewalLongUserRequest.payTime);
                // Converts cents to yuan, so 12345 becomes 123.45.
                decimal nChargeMoney = renewalLongUserRequest.chargeMoney*1.0m/100;
                // An empty station number gives device id 0; otherwise the id is resolved through
                // pb_station.
                int nDeviceId = string.IsNullOrEmpty(renewalLongUserRequest.stationNo)?0: new ACS_Parking.BLL.pb_station().Get_DeviceIDByStationNo(renewalLongUserRequest.stationNo);
                // An empty userID becomes 0; a non-numeric value throws and ends in the catch.
                int nUserId = string.IsNullOrEmpty(renewalLongUserRequest.userID)?0 : int.Parse(renewalLongUserRequest.userID);
                #endregion

                #region 2.进行长期车续费
                ACS_Parking.BLL.tc_userinfo bll = new ACS_Parking.BLL.tc_userinfo();
                ACS_Parking.Model.tc_userinfo model = bll.GetModelByCarCode(renewalLongUserRequest.carCode);
                if (model != null)
                {
                    // An end time equal to the current Enddt also passes this check.
                    if (dtEndTime >= model.Enddt)
                    {
                        // The begin-date argument is null here, so the log text below reports the
                        // old Bgndt as both the before and after start.
                        if(bll.RenewalLongUser(renewalLongUserRequest.carCode, null, dtEndTime, dtPayTime, nUserId, renewalLongUserRequest.amountType, nChargeMoney, renewalLongUserRequest.chargeType, renewalLongUserRequest.chargeSource, nDeviceId, -1, "", "", "", ""))
                        {
                            // Records the before and after validity window, the amount type and
                            // the amount in yuan.
                            string strActionInfo = string.Format(renewalLongUserRequest.carCode + "续费成功!修改前( 开始有效期：{0}，结束有效期：{1})，修改后(开始有效期：{2}，结束有效期：{3},费用类型：{4},金额：{5}元",
                                                model.Bgndt.ToString("yyyy-MM-dd HH:mm:ss"), model.Enddt.ToString("yyyy-MM-dd HH:mm:ss"), model.Bgndt.ToString("yyyy-MM-dd HH:mm:ss"), dtEndTime.ToString("yyyy-MM-dd HH:mm:ss"),
                                                renewalLongUserRequest.amountType, nChargeMoney);

                            ///记录 相关的用户操作日志
                            ACS_Parking.Commons.LogFileCode.Write_UserActionLogs(999997,
                                                                                    strActionInfo, EnumActionType.Edit, 0);

                            nResCode = 0;
                            sResMsg = "成功";
                        }
                        else
                        {
                            nResCode = 3;
                            sResMsg = "续费失败";
                        }
                    }
                    else
                    {
                        // Code 2 means the requested end time is earlier than the car's current
                        // end.
                        nResCode = 2;
                        sResMsg = "续费结束时间必须大于该车当前的有效结束时间";
                    }
                }
                else
                {
                    // Code 1 means no tc_userinfo record exists for the plate.
                    nResCode = 1;
                    sResMsg = "该车不属于长期车";
                }
                #endregion
            }
            catch(Exception ex)
            {
                // resCode keeps its initial -1 here.
                sResMsg = "长期车续费失败";
                LogFile.WriteErrorLogMessage("长期车续费,异常：" + ex.ToString());
            }


            #region 组装返回数据
            try
            {
                // Set in one place so every path above, including the catch, reaches the
                // serialized response.
                response.resCode = nResCode;
                response.resMsg = sResMsg;
                strResult = JsonConvert.SerializeObject(response);
                LogFile.WriteLogMessage("长期车续费，返回：" + strResult + ";msg:"+sResMsg);
            }
            catch(Exception ex)
            {
                LogFile.WriteErrorLogMessage("长期车续费，严重异常：" + ex.ToString());
            }
            #endregion

            return strResult;
        }
    }
}

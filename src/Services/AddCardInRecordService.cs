/*
 * Handles a request that issues a card to a temporary vehicle. It stores an entry record and a
 * matching in/out record for the given channel, logs the user action, adjusts the free-space count
 * and answers with a JSON resCode and resMsg. GetUrl and ProcessPost use the base IWebService as
 * they are, and DoWork holds the business logic.
 */
using System;

using RFInterfaceModel;
using RFInterfaceModel.Response;
using RFInterfaceModel.Request;
using Newtonsoft.Json;
using ACS_Parking.Model;
using ACS_Parking.BLL;
using ACS_Parking.Commons;

namespace RFInterfaceLib.Services
{
    public class AddCardInRecordService: IWebService
    {
        public AddCardInRecordService(TransProp transProp, IPackage package): base(transProp, package) { }
        public override string GetUrl()
        {
            return base.GetUrl();
        }

        public override string ProcessPost(string request)
        {
            return base.ProcessPost(request);
        }

        /// <summary>
        /// 实现接口函数业务
        /// </summary>
        public override string DoWork(string request)
        {
            string result = "";
            // Codes used in the reply: 0 means both records were saved, 2 means a save returned
            // false, and 1 means an exception was thrown.
            int resCode = -1;
            string resMsg = "";
            AddCardInRecordResponse rspn = new AddCardInRecordResponse();
            try
            {
                Util.LogFile.WriteLogMessage("临时车发卡,请求：" + request);
                AddCardInRecordRequest req = JsonConvert.DeserializeObject<AddCardInRecordRequest>(request);
                ACS_Parking.BLL.tc_channel bllChannel = new ACS_Parking.BLL.tc_channel();
                string cardSerial = CommonClass.ProcessScjSerial(req.serial);
                // An empty plate is stored as the literal "无车牌", which the free-space step below
                // tests for.
                string carCode = !string.IsNullOrEmpty(req.carCode) ? req.carCode : "无车牌";

                DateTime inTime = DateTime.Parse(req.inTime);
                int channelID = req.channelID;
                int chargeRuleID = req.chargeRuleID;
                // An empty userID becomes "0", so the int.Parse for the user-action log always
                // gets a number from this default.
                string userID = string.IsNullOrEmpty(req.userID) ? "0" : req.userID;
                string stationNo = req.stationNo;

                ACS_Parking.Model.tc_channel channel = bllChannel.GetModel(channelID);
                // An unknown channel gives parking lot 0 and an empty channel name instead of
                // failing.
                int parkingID = channel != null ? channel.ParkingLotID : 0;
                string channelName = channel != null ? channel.ChannelName: "";
                string recordID = ConfigInfo.GetGUID();
                // Both saves share one new recordID, and because of the && the in/out record is
                // written only when the entry record was saved.
                if (CarInOutRecords.Save_CarInRecordByCarCode(channelID, parkingID, carCode, "", inTime, "", chargeRuleID, recordID, "", 0, "", "", "", "未知", cardSerial)
                    && CarInOutRecords.Save_CarInOrOutRecordByCarCode(channelID, parkingID, carCode, "", inTime, 0, "", chargeRuleID, recordID, 0, "", "", "未知", "", cardSerial))
                {
                    string log = string.Format("临时车发卡,入场信息成功,卡号：{0},进场通道：{1},时间：{2}", cardSerial, channelName, inTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    LogFileCode.Write_UserActionLogs(int.Parse(userID), log, EnumActionType.入场, 0);
                    pb_sysParam bllSys = new pb_sysParam();
                    pb_sysparam modSys = bllSys.GetModel(35);//车位监视模式
                    int space = 0;
                    // When parameter 35 is 0 and there is no plate, the free-space count is left
                    // alone and space is logged as 0. Otherwise Edit_ParkingNumber runs and hands
                    // a count back through space.
                    if (modSys.IntParam.Value == 0 && carCode == "无车牌")
                    { }
                    else
                    {
                        //修改车位数
                        CarInOutRecords.Edit_ParkingNumber(0, parkingID, channelID, ref space);
                    }
                    Util.LogFile.WriteLogMessage("临时车发卡,修改车位数,当前余位数：" + space);
                    resCode = 0;
                    resMsg = "添加发卡记录成功";
                }
                else
                {
                    resCode = 2;
                    resMsg = "添加发卡记录失败";
                }
            }
            catch (Exception exp)
            {
                resCode = 1;
                resMsg = "添加发卡记录失败";
                Util.LogFile.WriteErrorLogMessage("添加发卡记录,异常：" + exp.ToString());
            }
            // The reply is built in its own try, so a serialization failure is logged and an empty
            // string is returned instead of an exception.
            try
            {
                rspn.resCode = resCode;
                rspn.resMsg = resMsg;
                result = JsonConvert.SerializeObject(rspn);
                Util.LogFile.WriteLogMessage("添加发卡记录，返回：" + result + ";msg:" + resMsg);
            }
            catch (Exception exp)
            {
                Util.LogFile.WriteErrorLogMessage("添加发卡记录，严重异常：" + exp.ToString());
            }
            return result;
        }
    }
}

// Stand-in for the host program's fee engine (PakingVideo_ParkingCharge): a plain per-unit price held in the
// charge rule row, discounts from tc_Charge_JM, payments kept in tc_chargerecordinfo.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ACS_Parking.Commons;
using ACS_Parking.Model;

namespace PakingVideo_ParkingCharge
{
    public enum HolidayApiUtilReturn
    {
        NotAChary,
    }

    public static class JiSCost
    {
        /// <summary>
        /// 停车费（元）：免费时长内为0，否则按计费单位向上取整计费
        /// </summary>
        public static decimal Money(DateTime beginTime, DateTime endTime, tc_chargerule rule, int advanceSeconds, List<DateTime> holidayList, string note, HolidayApiUtilReturn holidayReturn)
        {
            if (rule == null || endTime <= beginTime)
            {
                return 0;
            }
            double minutes = Math.Ceiling((endTime - beginTime).TotalMinutes);
            if (minutes <= rule.FreeMinutes)
            {
                return 0;
            }
            return (decimal)Math.Ceiling(minutes / Math.Max(rule.UnitMinutes, 1)) * rule.UnitMoney;
        }
    }

    public static class HolidayApiUtil
    {
        /// <summary>
        /// 临时车收费规则数据：单位金额（分，4字节）、计费单位（分钟，2字节）、免费时长（分钟，2字节），不可用时为null
        /// </summary>
        public static byte[] GetChargeRuleData(tc_chargerule rule)
        {
            if (rule == null || rule.UnitMinutes <= 0)
            {
                return null;
            }
            int cents = (int)(rule.UnitMoney * 100);
            return new byte[] { (byte)(cents >> 24), (byte)(cents >> 16), (byte)(cents >> 8), (byte)cents,
                (byte)(rule.UnitMinutes >> 8), (byte)rule.UnitMinutes, (byte)(rule.FreeMinutes >> 8), (byte)rule.FreeMinutes };
        }

        public static string ByteToHexStr(byte[] bytes, int length)
        {
            return string.Concat(bytes.Take(length).Select(b => b.ToString("X2")));
        }
    }

    public class HolidaysMoney
    {
        /// <summary>
        /// 应缴金额：本次停车的停车费减去已缴（含已减免）的金额；已缴时间放入 elapsedList，已缴合计放入 historyChargeMoney
        /// </summary>
        public decimal GetReceivableAmount(tc_usercrdtm_in model, DateTime payTime, ref decimal totalMoney, ref decimal hclMoney, ref decimal jmsfMoney, ref decimal mcdMoney,
            ref int ticketType, ref string description, ref List<DateTime> elapsedList, ref decimal historyChargeMoney, ref decimal preChargeMoney, ref decimal surplusFreeTime, int advanceSeconds)
        {
            tc_chargerule rule = new ACS_Parking.BLL.tc_chargerule().GetModel(model.ChargeRuleID);
            totalMoney = JiSCost.Money(model.Crdtm, payTime, rule, advanceSeconds, null, null, HolidayApiUtilReturn.NotAChary);
            description = rule == null ? "" : rule.ChargeRuleName;
            List<tc_chargerecordinfo> records = new ACS_Parking.BLL.tc_chargerecordinfo().GetListByCarCodeAndInTime(model.CarCode, model.Crdtm);
            elapsedList = records.Select(item => item.ChargeDate).ToList();
            historyChargeMoney = records.Sum(item => item.RealChargeAmount + item.ReductionAmount);
            return Math.Max(0, totalMoney - historyChargeMoney);
        }

        /// <summary>
        /// 剩余离场时间（秒）：欠费为0，否则为自 remainTime 起15分钟内的剩余
        /// </summary>
        public int GetRemainLeaveTime(tc_usercrdtm_in model, DateTime now, DateTime remainTime, decimal receivableAmount)
        {
            return receivableAmount > 0 ? 0 : Math.Max(0, 900 - (int)(now - remainTime).TotalSeconds);
        }
    }

    /// <summary>
    /// 减免明细
    /// </summary>
    public class ReliefItem
    {
        /// <summary>4：减免规则 1：优惠券</summary>
        public int CardTypeID { get; set; }
        public int JMTypeID { get; set; }
        public int JMKind { get; set; }
        public string JMName { get; set; }
        public string JMNumber { get; set; }
        public decimal JMTime { get; set; }
        public decimal? JMDiscount { get; set; }
        public decimal JMMoney { get; set; }
    }

    /// <summary>
    /// 在线减免：2 时间型（分钟），3 折扣型，4 金额型（元）；合计不超过应缴
    /// </summary>
    public class ReliefOnline
    {
        readonly tc_usercrdtm_in model;
        readonly decimal chargeMoney;
        readonly DateTime payTime;
        readonly int operatorID;
        readonly ACS_Parking.BLL.tc_Charge_JM bllJM = new ACS_Parking.BLL.tc_Charge_JM();

        public decimal totalJMMoney { get; private set; }

        public List<ReliefItem> MallConsumerReliefModelList { get; private set; }

        public ReliefOnline(tc_usercrdtm_in model, decimal chargeMoney, decimal hisChargeMoney, DateTime payTime, int operatorID, int deviceID)
        {
            this.model = model;
            this.chargeMoney = chargeMoney;
            this.payTime = payTime;
            this.operatorID = operatorID;
            MallConsumerReliefModelList = new List<ReliefItem>();
        }

        void Add(tc_Charge_JM jm, int cardTypeID, string jmNumber)
        {
            MallConsumerReliefModelList.Add(new ReliefItem
            {
                CardTypeID = cardTypeID,
                JMTypeID = jm.JMTypeId,
                JMKind = jm.JMKind ?? 0,
                JMName = jm.JMTypeName,
                JMNumber = jmNumber,
                JMTime = jm.JMTime ?? 0,
                JMDiscount = jm.JMDiscount,
                JMMoney = jm.JMMoney ?? 0,
            });
        }

        /// <summary>
        /// 扫券：券号为减免规则编号，返回"0"成功，"1"无效
        /// </summary>
        public string Process_BarCode(string barCode, ref string errCode, ref string error)
        {
            int jmTypeID;
            tc_Charge_JM jm = int.TryParse(barCode, out jmTypeID) ? bllJM.GetModel(jmTypeID) : null;
            if (jm == null)
            {
                errCode = "1";
                error = "无效的优惠券";
                return errCode;
            }
            Add(jm, 1, barCode);
            errCode = "0";
            return errCode;
        }

        public void AddReliefInfo(int jmTypeID)
        {
            tc_Charge_JM jm = bllJM.GetModel(jmTypeID);
            if (jm != null)
            {
                Add(jm, 4, "");
            }
        }

        public void AddLocalReliefInfo(int jmTypeID, int jmKind, string jmName, decimal jmTime, decimal jmMoney, decimal maxMoney, string jmNumber)
        {
            MallConsumerReliefModelList.Add(new ReliefItem
            {
                CardTypeID = 4,
                JMTypeID = jmTypeID,
                JMKind = jmKind,
                JMName = jmName,
                JMNumber = jmNumber,
                JMTime = jmTime,
                JMMoney = jmMoney,
            });
        }

        /// <summary>
        /// 按缴费时间计算各项减免金额与合计
        /// </summary>
        public void RefreshTime()
        {
            tc_chargerule rule = new ACS_Parking.BLL.tc_chargerule().GetModel(model.ChargeRuleID);
            decimal fee = JiSCost.Money(model.Crdtm, payTime, rule, 0, null, null, HolidayApiUtilReturn.NotAChary);
            decimal total = 0;
            foreach (ReliefItem item in MallConsumerReliefModelList)
            {
                decimal money = item.JMMoney;
                if (item.JMKind == 2)
                {
                    money = fee - JiSCost.Money(model.Crdtm.AddMinutes((double)item.JMTime), payTime, rule, 0, null, null, HolidayApiUtilReturn.NotAChary);
                }
                else if (item.JMKind == 3 && item.JMDiscount != null)
                {
                    money = (chargeMoney - total) * (10 - item.JMDiscount.Value) / 10;
                }
                item.JMMoney = Math.Max(0, Math.Min(money, chargeMoney - total));
                total += item.JMMoney;
            }
            totalJMMoney = total;
        }

        public void BuildReductionName(ref string reductionName)
        {
            reductionName = string.Join(",", MallConsumerReliefModelList.Select(item => item.JMName + "@" + item.JMKind));
        }

        public void SaveJMRecord(DateTime time, int businessID, int deviceID)
        {
            foreach (ReliefItem item in MallConsumerReliefModelList)
            {
                LogFileCode.Write_UserActionLogs(operatorID, "减免记录：缴费记录" + businessID + "，" + item.JMName + "，" + item.JMMoney + "元", EnumActionType.Edit, deviceID);
            }
        }
    }

    public class ChargeClassModelEx
    {
        public bool IsInner { get; set; }
        public string ChargeSource { get; set; }
        public int DeviceId { get; set; }
        public DateTime LastOutTime { get; set; }
        public int InvoiceStatus { get; set; }
        public int InvoiceType { get; set; }
        /// <summary>同一缴费已存在</summary>
        public bool isExistsRecord { get; set; }
        /// <summary>缴费记录编号</summary>
        public int BusinessId { get; set; }
    }

    public class ParkingChargeClass
    {
        /// <summary>
        /// 保存缴费记录；同车牌、同入场、同缴费时间的记录已存在时不再保存
        /// </summary>
        public bool Save_BusinessByCarCode(int businessType, decimal paidMoney, decimal jmMoney, string jmName, DateTime payTime, string carCode, int operatorID, int chargeType,
            int channelID, int parkingLotID, DateTime inTime, int chargeRuleID, string stopTime, string remark, decimal chargeMoney, int preMoney, int isOut, ChargeClassModelEx model, string serial)
        {
            ACS_Parking.BLL.tc_chargerecordinfo bll = new ACS_Parking.BLL.tc_chargerecordinfo();
            tc_chargerecordinfo record = bll.GetListByCarCodeAndInTime(carCode, inTime).Find(item => item.ChargeDate == payTime);
            model.isExistsRecord = record != null;
            if (record == null)
            {
                bool saved = bll.Add(new tc_chargerecordinfo
                {
                    GUID = ConfigInfo.GetGUID(),
                    CarCode = carCode,
                    InTime = inTime,
                    ChargeDate = payTime,
                    ReceivableAmount = chargeMoney,
                    RealChargeAmount = paidMoney,
                    ReductionAmount = jmMoney,
                    ReductionName = jmName,
                    ChargeType = chargeType,
                    ChargeSource = model.ChargeSource,
                    OperatorID = operatorID,
                    DeviceId = model.DeviceId,
                    ChannelID = channelID,
                    ParkingLotID = parkingLotID,
                    ChargeRuleID = chargeRuleID,
                    StopTime = stopTime,
                    InvoiceStatus = model.InvoiceStatus,
                });
                record = saved ? bll.GetListByCarCodeAndInTime(carCode, inTime).Find(item => item.ChargeDate == payTime) : null;
            }
            model.BusinessId = record == null ? 0 : record.RecordId;
            return record != null;
        }
    }
}

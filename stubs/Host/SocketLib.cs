// Stand-in for the host program's socket links (ACS_SocketLib): booth clients and gate devices can't be had here,
// so each message is written to the host's log and answered as sent.
using System;
using ACS_Parking.Commons;

namespace ACS_SocketLib
{
    /// <summary>
    /// 道闸控制类型
    /// </summary>
    public enum OpenGateType
    {
        开闸 = 1,
        关闸 = 2,
        常开 = 3,
        取消常开 = 4,
        常闭 = 6,
    }

    /// <summary>
    /// 道闸操作数据
    /// </summary>
    public class OperateGateData
    {
        public int channelID { get; set; }
        public int userID { get; set; }
        public OpenGateType openGateType { get; set; }
        public string reason { get; set; }
        public string error_message { get; set; }

        public OperateGateData(int channelID, int userID, OpenGateType openGateType, string reason)
        {
            this.channelID = channelID;
            this.userID = userID;
            this.openGateType = openGateType;
            this.reason = reason;
            error_message = "";
        }

        public override string ToString()
        {
            return "通道" + channelID + "，操作员" + userID + "，" + openGateType + "，" + reason;
        }
    }

    /// <summary>
    /// 发往岗亭客户端的消息
    /// </summary>
    public class Send_ClientMessage
    {
        public bool Send_Client_MobileChargeInfo(string carCode, DateTime inTime, DateTime payTime)
        {
            LogFileCode.WritePackageLogMessage("通知岗亭客户端缴费：" + carCode + "，" + inTime + "，" + payTime);
            return true;
        }

        public bool Send_Client_OperateGateData(ref OperateGateData data)
        {
            LogFileCode.WritePackageLogMessage("通知岗亭客户端控制道闸：" + data);
            return true;
        }
    }

    /// <summary>
    /// 发往服务端（无人值守道闸）的消息
    /// </summary>
    public class Send_ServiceMessage
    {
        public bool SendChargeInfoSuccessInfo(string carCode, DateTime inTime, DateTime payTime)
        {
            LogFileCode.WritePackageLogMessage("通知服务端缴费成功：" + carCode + "，" + inTime + "，" + payTime);
            return true;
        }

        public bool SendOperateGateToServer(ref OperateGateData data)
        {
            LogFileCode.WritePackageLogMessage("通知服务端控制道闸：" + data);
            return true;
        }
    }
}

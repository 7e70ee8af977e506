// Stand-in for the host program's data model (ACS_Parking.Model): one class a table, property names = column names.
using System;
using System.Collections.Generic;

namespace ACS_Parking.Model
{
    /// <summary>
    /// Plain classes with auto-properties, one per table or view. pi_interface.Parameters is the
    /// only property that is neither a string nor a value type, so DataAccess never maps or writes
    /// it; it starts as an empty list. Nullable properties stay null when their column holds
    /// DBNull.
    /// </summary>
    public class pi_package
    {
        public int ID { get; set; }
        public string PackageName { get; set; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string Key { get; set; }
    }

    public class pi_interface
    {
        public int ID { get; set; }
        public string InterfaceName { get; set; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string ServiceIp { get; set; }
        public string URL { get; set; }
        public string Method { get; set; }
        public string ContentType { get; set; }
        public string Headers { get; set; }
        public int TimeOut { get; set; }
        public int PackageID { get; set; }
        public bool IsTrans { get; set; }
        /// <summary>0：客户端 1：服务端</summary>
        public int Type { get; set; }
        public bool Enable { get; set; }
        public List<pi_parameter> Parameters { get; set; } = new List<pi_parameter>();
    }

    public class pi_parameter
    {
        public int ID { get; set; }
        public int InterfaceID { get; set; }
        /// <summary>1：接收 其他：发送</summary>
        public int Type { get; set; }
        public string OldName { get; set; }
        public string NewName { get; set; }
        public string DataType { get; set; }
        public string DataMode { get; set; }
        public string DefaultValue { get; set; }
        public string Explain { get; set; }
    }

    public class pi_client
    {
        public int ID { get; set; }
        public string ClientName { get; set; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string ServiceIp { get; set; }
        public string URL { get; set; }
        public int? TimeOut { get; set; }
        public string Json { get; set; }
    }

    public class pb_local_info
    {
        public int ID { get; set; }
        public string ItemKey { get; set; }
        public string ItemValue { get; set; }
    }

    public class pb_operator
    {
        public int OperatorID { get; set; }
        public string OperatorName { get; set; }
        public string LoginAccounts { get; set; }
        public string LoginPassword { get; set; }
        public int RoleID { get; set; }
        public DateTime? CreateDate { get; set; }
    }

    public class pb_station
    {
        public int DeviceID { get; set; }
        public string StationNo { get; set; }
        public string StationDesc { get; set; }
        public string SerialNumber { get; set; }
    }

    public class pb_sysparam
    {
        public int ID { get; set; }
        public string ParamName { get; set; }
        public int? IntParam { get; set; }
    }

    public class tc_mobileinfo
    {
        public int ID { get; set; }
        public int? IsPrintBill { get; set; }
        public int? IsSupportDiscount { get; set; }
        public int? IsUseCard { get; set; }
        public string BillTitle { get; set; }
        public string BillEnd { get; set; }
        public string ChargeInfo { get; set; }
        public string MainInfo { get; set; }
    }

    public class tc_channel
    {
        public int ChannelID { get; set; }
        public string ChannelName { get; set; }
        /// <summary>0：入口 1：出口</summary>
        public int InOrOut { get; set; }
        public int ChargeRuleID { get; set; }
        public int ParkingLotID { get; set; }
    }

    public class tc_chargerule
    {
        public int ChargeRuleID { get; set; }
        public string ChargeRuleName { get; set; }
        /// <summary>1：临时车</summary>
        public int UserType { get; set; }
        public int ChargeNo { get; set; }
        /// <summary>月租规则：名称|金额,月数,保留,类型</summary>
        public string AllFilesName { get; set; }
        /// <summary>临时车：每个计费单位的金额（元）</summary>
        public decimal UnitMoney { get; set; }
        /// <summary>临时车：计费单位（分钟）</summary>
        public int UnitMinutes { get; set; }
        /// <summary>临时车：免费时长（分钟）</summary>
        public int FreeMinutes { get; set; }
    }

    public class tc_parkinglotinfo
    {
        public int RecordId { get; set; }
        public string ParkingLotName { get; set; }
        public int CountCw { get; set; }
        public int StopCw { get; set; }
        public int PrepCw { get; set; }
        /// <summary>1：外场</summary>
        public int IsExternal { get; set; }
    }

    public class tc_usercrdtm_in
    {
        public int ID { get; set; }
        public string RecordID { get; set; }
        public string CarCode { get; set; }
        public string CarCode2 { get; set; }
        public string Serial { get; set; }
        public DateTime Crdtm { get; set; }
        public int ChannelID { get; set; }
        public int ParkingLotID { get; set; }
        public int ChargeRuleID { get; set; }
        public string ImagePath { get; set; }
    }

    public class tc_chargerecordinfo
    {
        public int RecordId { get; set; }
        public string GUID { get; set; }
        public string CarCode { get; set; }
        public DateTime? InTime { get; set; }
        public DateTime ChargeDate { get; set; }
        public decimal ReceivableAmount { get; set; }
        public decimal RealChargeAmount { get; set; }
        public decimal ReductionAmount { get; set; }
        public string ReductionName { get; set; }
        public int ChargeType { get; set; }
        public string ChargeSource { get; set; }
        public string AmountType { get; set; }
        public int OperatorID { get; set; }
        public int DeviceId { get; set; }
        public int ChannelID { get; set; }
        public int ParkingLotID { get; set; }
        public int ChargeRuleID { get; set; }
        public string StopTime { get; set; }
        public int InvoiceStatus { get; set; }
    }

    public class tc_Charge_JM
    {
        public int JMTypeId { get; set; }
        public string JMTypeName { get; set; }
        /// <summary>2：时间 3：折扣 4：金额</summary>
        public int? JMKind { get; set; }
        /// <summary>减免分钟数</summary>
        public int? JMTime { get; set; }
        /// <summary>折扣（8 即八折）</summary>
        public decimal? JMDiscount { get; set; }
        /// <summary>减免金额（元）</summary>
        public decimal? JMMoney { get; set; }
    }

    public class tc_usercarcodewhiteinfo
    {
        public int RecordID { get; set; }
        public string CarCode { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int? Type { get; set; }
        public string Remarks1 { get; set; }
        public int UseCount { get; set; }
        public int Flag { get; set; }
        public int CreatePeople { get; set; }
        public DateTime? CreateDate { get; set; }
        public int UpdatePeople { get; set; }
        public DateTime? UpdateDate { get; set; }
        public DateTime? EventTime { get; set; }
        public int? isDelete { get; set; }
    }

    public class tc_appointment
    {
        public int ID { get; set; }
        public string CarCode { get; set; }
        public DateTime BeginTime { get; set; }
        public DateTime EndTime { get; set; }
        public decimal Fee { get; set; }
        public int Flag { get; set; }
        public DateTime AddTime { get; set; }
        public string Remark1 { get; set; }
    }

    public class tc_userinfo
    {
        public int UserID { get; set; }
        public string CarCode { get; set; }
        public int ChargeRuleID { get; set; }
        public DateTime Bgndt { get; set; }
        public DateTime Enddt { get; set; }
    }

    public class tc_notuploadinterfacerecords
    {
        public int RecordID { get; set; }
        public string SerialData { get; set; }
        public DateTime AddDate { get; set; }
    }

    public class view_camerabychannel
    {
        public int ID { get; set; }
        public int ChannelID { get; set; }
        /// <summary>1：无人值守（服务端控制） 其他：有人值守（岗亭客户端控制）</summary>
        public int CameraType { get; set; }
    }
}

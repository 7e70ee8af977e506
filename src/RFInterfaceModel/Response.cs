/*
 * Response contracts, one per interface call, each deriving from ResponseBase except the nested
 * ParkingLotData item. Data-contract ordering places the inherited resCode and resMsg ahead of
 * each type's own members, so their own Order numbering can restart at 0 without clashing. Several
 * responses have no members of their own and carry only the code and message.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using RFInterfaceModel.Core;

namespace RFInterfaceModel.Response
{
    [DataContract]
    public class LoginResponse : ResponseBase
    {
        [DataMember(Order = 0)]
        public string userAccount { get; set; }

        [DataMember(Order = 1)]
        public string userID { get; set; }

        [DataMember(Order = 2)]
        public string userName { get; set; }

        [DataMember(Order = 3)]
        public string userRoleID { get; set; }

        /// <summary>
        /// Set to the local time at construction in yyyy-MM-dd HH:mm:ss form, so a response built
        /// with new and never assigned reports its creation time. A serializer that skips
        /// constructors, as DataContractSerializer does, does not run this initializer.
        /// </summary>
        [DataMember(Order = 4)]
        public string beginTime { get; set; } = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        /// <summary>
        /// endTime has no default, unlike beginTime, and stays null unless assigned.
        /// </summary>
        [DataMember(Order = 5)]
        public string endTime { get; set; }
    }

    [DataContract]
    public class GetServerTimeResponse : ResponseBase
    {
        /// <summary>
        /// A string; its format is whatever the producer writes.
        /// </summary>
        [DataMember(Order = 0)]
        public string serverTime { get; set; }
    }

    [DataContract]
    public class DownLoadInfoResponse : ResponseBase
    {
        [DataMember(Order = 0)]
        public string stationNo { get; set; }

        [DataMember(Order = 1)]
        public string stationDesc { get; set; }

        /// <summary>
        /// These three flags are ints, not bools; no values are fixed in this type.
        /// </summary>
        [DataMember(Order = 2)]
        public int isPrintBill { get; set; }

        [DataMember(Order = 3)]
        public int isSupportDiscount { get; set; }

        [DataMember(Order = 4)]
        public int isUseCard { get; set; }

        [DataMember(Order = 5)]
        public string billTitle { get; set; }

        [DataMember(Order = 6)]
        public string billEnd { get; set; }

        [DataMember(Order = 7)]
        public string chargeRuleDesc { get; set; }

        [DataMember(Order = 8)]
        public string mainUIDesc { get; set; }
    }

    /// <summary>
    /// This list and the ones that follow are null unless assigned, since none has an initializer,
    /// unlike GetCarCodesResponse.carCodes.
    /// </summary>
    [DataContract]
    public class GetChannelInfoResponse : ResponseBase
    {
        [DataMember(Order = 0)]
        public List<ChannelInfoClass> channelList { get; set; }
    }

    [DataContract]
    public class GetOperatorListResponse : ResponseBase
    {
        [DataMember(Order = 0)]
        public List<OperatorInfoClass> operatorList { get; set; }
    }

    [DataContract]
    public class GetDiscountRuleInfoResponse : ResponseBase
    {
        [DataMember(Order = 0)]
        public List<DiscountRule> discountList { get; set; }
    }

    [DataContract]
    public class GetChargeRuleListResponse : ResponseBase
    {
        [DataMember(Order = 0)]
        public List<ChargeRuleInfoClass> chargeRuleList { get; set; }
    }

    [DataContract]
    public class GetSystemParamInfoResponse : ResponseBase
    {
        [DataMember(Order = 0)]
        public string carParkID { get; set; }

        /// <summary>
        /// All six Aliyun settings are strings passed through as given.
        /// </summary>
        [DataMember(Order = 1)]
        public string aliyunAccessKeyId { get; set; }

        [DataMember(Order = 2)]
        public string aliyunAccessKeySecret { get; set; }

        [DataMember(Order = 3)]
        public string aliyunEndPoint { get; set; }

        [DataMember(Order = 4)]
        public string aliyunBucketName { get; set; }

        [DataMember(Order = 5)]
        public string aliyunParkingEntranceDir { get; set; }

        [DataMember(Order = 6)]
        public string aliyunparkingDepartureDir { get; set; }
    }

    /// <summary>
    /// 车场车位数据
    /// </summary>
    [DataContract]
    public class ParkingLotData
    {
        /// <summary>
        /// Per-lot counts; this item type does not derive from ResponseBase.
        /// </summary>
        [DataMember(Order = 0)]
        public int parkingLotId { get; set; }

        [DataMember(Order = 1)]
        public string parkingLotName { get; set; }

        [DataMember(Order = 2)]
        public int totalNum { get; set; }

        [DataMember(Order = 3)]
        public int totalStopNum { get; set; }

        [DataMember(Order = 4)]
        public int totalRemainNum { get; set; }
    }

    [DataContract]
    public class GetParkingLotInfoResponse : ResponseBase
    {
        /// <summary>
        /// The totals are sent alongside the per-lot list. Nothing here checks that they equal the
        /// list's sums, or that totalStopNum plus totalRemainNum equals totalNum.
        /// </summary>
        [DataMember(Order = 0)]
        public int totalNum { get; set; }

        [DataMember(Order = 1)]
        public int totalStopNum { get; set; }

        [DataMember(Order = 2)]
        public int totalRemainNum { get; set; }

        [DataMember(Order = 3)]
        public List<ParkingLotData> parkingLotInfo { get; set; }
    }

    [DataContract]
    public class GetCarCodesResponse : ResponseBase
    {
        /// <summary>
        /// Starts as an empty list, so a response built with new that finds no matches serializes
        /// an empty collection rather than null.
        /// </summary>
        [DataMember(Order = 0)]
        public List<CarInfoClass> carCodes { get; set; } = new List<CarInfoClass>();
    }

    [DataContract]
    public class AddCardInRecordResponse : ResponseBase
    {
    }

    [DataContract]
    public class GetCarInfoResponse : ResponseBase
    {
        [DataMember(Order = 0)]
        public string serial { get; set; }

        [DataMember(Order = 1)]
        public string carCode { get; set; }

        [DataMember(Order = 2)]
        public string inTime { get; set; }

        /// <summary>
        /// parkingSeconds is a string while the money members are ints.
        /// </summary>
        [DataMember(Order = 3)]
        public string parkingSeconds { get; set; }

        [DataMember(Order = 4)]
        public int chargeMoney { get; set; }

        [DataMember(Order = 5)]
        public int paidMoney { get; set; }

        [DataMember(Order = 6)]
        public int JMMoney { get; set; }

        [DataMember(Order = 7)]
        public string payTime { get; set; }

        /// <summary>
        /// isDiscount and remainLeaveTime are ints; their values are not defined in this type.
        /// </summary>
        [DataMember(Order = 8)]
        public int isDiscount { get; set; }

        [DataMember(Order = 9)]
        public int remainLeaveTime { get; set; }

        /// <summary>
        /// carImage is a string; this type does not say how image data is encoded into it.
        /// </summary>
        [DataMember(Order = 10)]
        public string carImage { get; set; }

        [DataMember(Order = 11)]
        public string note { get; set; }
    }

    [DataContract]
    public class GetDiscountMoneyResponse : ResponseBase
    {
        [DataMember(Order = 0)]
        public string serial { get; set; }

        [DataMember(Order = 1)]
        public string carCode { get; set; }

        [DataMember(Order = 2)]
        public int chargeMoney { get; set; }

        [DataMember(Order = 3)]
        public string inTime { get; set; }

        [DataMember(Order = 4)]
        public string payTime { get; set; }

        [DataMember(Order = 5)]
        public int JMMoney { get; set; }

        /// <summary>
        /// detialJMList is the member name as spelled, so it is also the serialized name, and it
        /// differs from queryJMList in the request.
        /// </summary>
        [DataMember(Order = 6)]
        public List<DiscountClass> detialJMList { get; set; }
    }

    [DataContract]
    public class AddChargeInfoResponse : ResponseBase
    {
    }

    [DataContract]
    public class GetTempTotalMoneyResponse : ResponseBase
    {
        /// <summary>
        /// An int, like the other money members.
        /// </summary>
        [DataMember(Order = 0)]
        public int totalMoney { get; set; }
    }

    [DataContract]
    public class AddReservationResponse : ResponseBase
    {
    }

    [DataContract]
    public class EditBlackOrWhiteCarResponse : ResponseBase
    {
    }

    [DataContract]
    public class GetBlackOrWhiteCarResponse : ResponseBase
    {
        [DataMember(Order = 0)]
        public string carCode { get; set; }

        /// <summary>
        /// An int, matching EditBlackOrWhiteCarRequest.type.
        /// </summary>
        [DataMember(Order = 1)]
        public int type { get; set; }

        [DataMember(Order = 2)]
        public string beginTime { get; set; }

        [DataMember(Order = 3)]
        public string endTime { get; set; }

        [DataMember(Order = 4)]
        public string note { get; set; }
    }

    [DataContract]
    public class GetLongUserInfoResponse : ResponseBase
    {
        [DataMember(Order = 0)]
        public string carCode { get; set; }

        [DataMember(Order = 1)]
        public string beginTime { get; set; }

        [DataMember(Order = 2)]
        public string endTime { get; set; }

        /// <summary>
        /// A nested PeriodicChargeRuleInfo that stays null unless assigned.
        /// </summary>
        [DataMember(Order = 3)]
        public PeriodicChargeRuleInfo rule { get; set; }
    }

    [DataContract]
    public class RenewalLongUserResponse : ResponseBase
    {
    }

    [DataContract]
    public class GetGateControlInfoResponse : ResponseBase
    {
    }
}

/*
 * Request contracts, one per interface call, each a flat set of data members serialized under
 * their property names in Order sequence. Money fields are ints and times are strings. Two
 * requests nest the shared DiscountClass and CustomizedChargeJMClass lists from RFInterfaceModel.
 * No member is validated or defaulted here, so every field a caller omits arrives as null or 0.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RFInterfaceModel.Request
{
    /// <summary>
    /// The account and password are sent as given; this type applies no hashing.
    /// </summary>
    [DataContract]
    public class LoginRequest
    {
        [DataMember(Order = 0)]
        public string userAccount { get; set; }

        [DataMember(Order = 1)]
        public string userPassword { get; set; }
    }

    /// <summary>
    /// No members: the request carries no data, only its type.
    /// </summary>
    [DataContract]
    public class GetServerTimeRequest
    {
    }

    [DataContract]
    public class DownLoadInfoRequest
    {
        /// <summary>
        /// Serialized as stationNumber, while the station requests below use stationNo, so a caller
        /// must send the name that matches each type or the value arrives null.
        /// </summary>
        [DataMember(Order = 0)]
        public string stationNumber { get; set; }
    }

    [DataContract]
    public class GetChannelInfoRequest
    {
        [DataMember(Order = 0)]
        public string stationNo { get; set; }
    }

    [DataContract]
    public class GetOperatorListRequest
    {
        [DataMember(Order = 0)]
        public string stationNo { get; set; }
    }

    [DataContract]
    public class GetDiscountRuleInfoRequest
    {
        [DataMember(Order = 0)]
        public string stationNo { get; set; }
    }

    [DataContract]
    public class GetChargeRuleListRequest
    {
        [DataMember(Order = 0)]
        public string stationNo { get; set; }
    }

    [DataContract]
    public class GetSystemParamInfoRequest
    {
        [DataMember(Order = 0)]
        public string stationNo { get; set; }
    }

    /// <summary>
    /// Empty like GetServerTimeRequest, so it carries no input.
    /// </summary>
    [DataContract]
    public class GetParkingLotInfoRequest
    {
    }

    [DataContract]
    public class GetCarCodesRequest
    {
        [DataMember(Order = 0)]
        public string carCode { get; set; }
    }

    /// <summary>
    /// channelID and chargeRuleID are ints while serial, inTime and userID are strings; an omitted
    /// int arrives as 0, not null.
    /// </summary>
    [DataContract]
    public class AddCardInRecordRequest
    {
        [DataMember(Order = 0)]
        public string serial { get; set; }

        [DataMember(Order = 1)]
        public string carCode { get; set; }

        [DataMember(Order = 2)]
        public string inTime { get; set; }

        [DataMember(Order = 3)]
        public int channelID { get; set; }

        [DataMember(Order = 4)]
        public int chargeRuleID { get; set; }

        [DataMember(Order = 5)]
        public string userID { get; set; }

        [DataMember(Order = 6)]
        public string stationNo { get; set; }
    }

    /// <summary>
    /// Neither serial nor carCode is marked required, so a request may carry either one, both or
    /// neither.
    /// </summary>
    [DataContract]
    public class GetCarInfoRequest
    {
        [DataMember(Order = 0)]
        public string serial { get; set; }

        [DataMember(Order = 1)]
        public string carCode { get; set; }
    }

    [DataContract]
    public class GetDiscountMoneyRequest
    {
        [DataMember(Order = 0)]
        public string serial { get; set; }

        [DataMember(Order = 1)]
        public string carCode { get; set; }

        /// <summary>
        /// An int, so the amount carries no fraction.
        /// </summary>
        [DataMember(Order = 2)]
        public int chargeMoney { get; set; }

        [DataMember(Order = 3)]
        public string inTime { get; set; }

        [DataMember(Order = 4)]
        public string payTime { get; set; }

        /// <summary>
        /// A null list and an empty list stay distinct after deserialization; nothing here replaces
        /// null.
        /// </summary>
        [DataMember(Order = 5)]
        public List<DiscountClass> queryJMList { get; set; }
    }

    /// <summary>
    /// Carries the full payment record: three int amounts (chargeMoney, paidMoney, JMMoney), string
    /// times and two discount lists. Nothing here checks that the amounts agree with each other or
    /// with the lists.
    /// </summary>
    [DataContract]
    public class AddChargeInfoRequest
    {
        [DataMember(Order = 0)]
        public string serial { get; set; }

        [DataMember(Order = 1)]
        public string carCode { get; set; }

        [DataMember(Order = 2)]
        public int chargeMoney { get; set; }

        [DataMember(Order = 3)]
        public int paidMoney { get; set; }

        [DataMember(Order = 4)]
        public int JMMoney { get; set; }

        [DataMember(Order = 5)]
        public string payTime { get; set; }

        [DataMember(Order = 6)]
        public string lastOutTime { get; set; }

        /// <summary>
        /// chargeType is a string here; no numeric form is enforced.
        /// </summary>
        [DataMember(Order = 7)]
        public string chargeType { get; set; }

        [DataMember(Order = 8)]
        public string chargeSource { get; set; }

        [DataMember(Order = 9)]
        public string userID { get; set; }

        [DataMember(Order = 10)]
        public string stationNo { get; set; }

        [DataMember(Order = 11)]
        public List<DiscountClass> chargeJMList { get; set; }

        /// <summary>
        /// Custom items use CustomizedChargeJMClass, whose money is an int, unlike the string
        /// values of DiscountClass.
        /// </summary>
        [DataMember(Order = 12)]
        public List<CustomizedChargeJMClass> customizedChargeJMList { get; set; }
    }

    /// <summary>
    /// Only a time range; both ends are strings with no check on their order.
    /// </summary>
    [DataContract]
    public class GetTempTotalMoneyRequest
    {
        [DataMember(Order = 0)]
        public string beginTime { get; set; }

        [DataMember(Order = 1)]
        public string endTime { get; set; }
    }

    [DataContract]
    public class AddReservationRequest
    {
        [DataMember(Order = 0)]
        public string carCode { get; set; }

        /// <summary>
        /// act is free text as far as this type goes; no allowed values are declared.
        /// </summary>
        [DataMember(Order = 1)]
        public string act { get; set; }

        [DataMember(Order = 2)]
        public string beginTime { get; set; }

        [DataMember(Order = 3)]
        public string endTime { get; set; }

        [DataMember(Order = 4)]
        public int fee { get; set; }

        [DataMember(Order = 5)]
        public string note { get; set; }
    }

    [DataContract]
    public class EditBlackOrWhiteCarRequest
    {
        [DataMember(Order = 0)]
        public string carCode { get; set; }

        [DataMember(Order = 1)]
        public string act { get; set; }

        /// <summary>
        /// type is an int while act is a string; neither has its values defined here.
        /// </summary>
        [DataMember(Order = 2)]
        public int type { get; set; }

        [DataMember(Order = 3)]
        public string beginTime { get; set; }

        [DataMember(Order = 4)]
        public string endTime { get; set; }

        [DataMember(Order = 5)]
        public string note { get; set; }

        [DataMember(Order = 6)]
        public string userID { get; set; }
    }

    [DataContract]
    public class GetBlackOrWhiteCarRequest
    {
        [DataMember(Order = 0)]
        public string carCode { get; set; }
    }

    [DataContract]
    public class GetLongUserInfoRequest
    {
        [DataMember(Order = 0)]
        public string carCode { get; set; }
    }

    /// <summary>
    /// Shares chargeType, chargeSource, userID and stationNo with AddChargeInfoRequest and adds
    /// amountType. endTime is the only validity bound it sends.
    /// </summary>
    [DataContract]
    public class RenewalLongUserRequest
    {
        [DataMember(Order = 0)]
        public string carCode { get; set; }

        [DataMember(Order = 1)]
        public string endTime { get; set; }

        [DataMember(Order = 2)]
        public string payTime { get; set; }

        [DataMember(Order = 3)]
        public int chargeMoney { get; set; }

        [DataMember(Order = 4)]
        public string amountType { get; set; }

        [DataMember(Order = 5)]
        public string chargeType { get; set; }

        [DataMember(Order = 6)]
        public string chargeSource { get; set; }

        [DataMember(Order = 7)]
        public string userID { get; set; }

        [DataMember(Order = 8)]
        public string stationNo { get; set; }
    }

    /// <summary>
    /// channelID and controlType are ints; reason and userID are strings carried as given.
    /// </summary>
    [DataContract]
    public class GetGateControlInfoRequest
    {
        [DataMember(Order = 0)]
        public int channelID { get; set; }

        [DataMember(Order = 1)]
        public int controlType { get; set; }

        [DataMember(Order = 2)]
        public string reason { get; set; }

        [DataMember(Order = 3)]
        public string userID { get; set; }
    }

    /// <summary>
    /// The same three counts, in the same order, as the totals in GetParkingLotInfoResponse.
    /// </summary>
    [DataContract]
    public class SendBerthNumberRequest
    {
        [DataMember(Order = 0)]
        public int totalNum { get; set; }

        [DataMember(Order = 1)]
        public int totalStopNum { get; set; }

        [DataMember(Order = 2)]
        public int totalRemainNum { get; set; }
    }
}

/*
 * Data-contract entities nested inside the request and response types: plates with entry time,
 * channels, charge rules, discount items and rules, operators, long-term rules and custom discount
 * items. They hold no logic. Each member is serialized under its own property name in Order
 * sequence. Times travel as strings with no format enforced here, and an omitted member arrives as
 * null or 0.
 */
using System.Runtime.Serialization;

namespace RFInterfaceModel
{
    /// <summary>
    /// 车牌及入场时间
    /// </summary>
    [DataContract]
    public class CarInfoClass
    {
        [DataMember(Order = 0)]
        public string carCode { get; set; }

        [DataMember(Order = 1)]
        public string inTime { get; set; }
    }

    /// <summary>
    /// 通道信息
    /// </summary>
    [DataContract]
    public class ChannelInfoClass
    {
        /// <summary>
        /// Same int type as channelID in AddCardInRecordRequest and GetGateControlInfoRequest.
        /// </summary>
        [DataMember(Order = 0)]
        public int channelID { get; set; }

        [DataMember(Order = 1)]
        public string channelName { get; set; }

        [DataMember(Order = 2)]
        public int inOrOut { get; set; }

        /// <summary>
        /// Same name and type as ChargeRuleInfoClass.chargeRuleID.
        /// </summary>
        [DataMember(Order = 3)]
        public int chargeRuleID { get; set; }
    }

    /// <summary>
    /// 临停收费规则
    /// </summary>
    [DataContract]
    public class ChargeRuleInfoClass
    {
        [DataMember(Order = 0)]
        public int chargeRuleID { get; set; }

        [DataMember(Order = 1)]
        public string chargeRuleName { get; set; }

        /// <summary>
        /// The rule data is carried as a string, not a byte array; this type does not parse or
        /// check it.
        /// </summary>
        [DataMember(Order = 2)]
        public string chargeRuleDataHex { get; set; }
    }

    /// <summary>
    /// 减免项
    /// </summary>
    [DataContract]
    public class DiscountClass
    {
        [DataMember(Order = 0)]
        public int discountRuleId { get; set; }

        /// <summary>
        /// discountRuleId and discountType mirror DiscountRule's members of the same names and
        /// types.
        /// </summary>
        [DataMember(Order = 1)]
        public int discountType { get; set; }

        [DataMember(Order = 2)]
        public string discountCode { get; set; }

        /// <summary>
        /// Both discount values are strings here, unlike DiscountRule.discountAmounts, a double,
        /// and CustomizedChargeJMClass.chargeJMMoney, an int.
        /// </summary>
        [DataMember(Order = 3)]
        public string discountValueTime { get; set; }

        [DataMember(Order = 4)]
        public string discountValueMoney { get; set; }
    }

    /// <summary>
    /// 减免规则
    /// </summary>
    [DataContract]
    public class DiscountRule
    {
        [DataMember(Order = 0)]
        public int discountRuleId { get; set; }

        [DataMember(Order = 1)]
        public string discountRuleName { get; set; }

        [DataMember(Order = 2)]
        public int discountType { get; set; }

        /// <summary>
        /// A double, so fractional amounts pass through without rounding.
        /// </summary>
        [DataMember(Order = 3)]
        public double discountAmounts { get; set; }
    }

    /// <summary>
    /// 操作员信息
    /// </summary>
    [DataContract]
    public class OperatorInfoClass
    {
        [DataMember(Order = 0)]
        public string userAccount { get; set; }

        [DataMember(Order = 1)]
        public string userID { get; set; }

        [DataMember(Order = 2)]
        public string userName { get; set; }

        [DataMember(Order = 3)]
        public string userPassword { get; set; }

        [DataMember(Order = 4)]
        public string userRoleID { get; set; }

        /// <summary>
        /// The validity bounds are strings; this type neither parses nor compares them.
        /// </summary>
        [DataMember(Order = 5)]
        public string beginTime { get; set; }

        [DataMember(Order = 6)]
        public string endTime { get; set; }
    }

    /// <summary>
    /// 长期车收费规则
    /// </summary>
    [DataContract]
    public class PeriodicChargeRuleInfo
    {
        /// <summary>
        /// ruleID is a string here, while the other rule ids in this file are ints.
        /// </summary>
        [DataMember(Order = 0)]
        public string ruleID { get; set; }

        [DataMember(Order = 1)]
        public string ruleName { get; set; }

        [DataMember(Order = 2)]
        public int ruleAmount { get; set; }

        [DataMember(Order = 3)]
        public int ruleCount { get; set; }

        [DataMember(Order = 4)]
        public int ruleType { get; set; }
    }

    /// <summary>
    /// 自定义减免项（金额为分）
    /// </summary>
    [DataContract]
    public class CustomizedChargeJMClass
    {
        [DataMember(Order = 0)]
        public int chargeJMType { get; set; }

        [DataMember(Order = 1)]
        public string chargeJMTime { get; set; }

        /// <summary>
        /// An int, while chargeJMTime and chargeJMCode are strings.
        /// </summary>
        [DataMember(Order = 2)]
        public int chargeJMMoney { get; set; }

        [DataMember(Order = 3)]
        public string chargeJMCode { get; set; }
    }
}

namespace RFInterfaceModel.Utils
{
    /// <summary>
    /// 命名空间占位
    /// </summary>
    internal class NamespaceMarker
    {
    }
}

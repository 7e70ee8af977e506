/*
 * Defines a data-contract object that carries a car code and the appointment's begin and end times
 * as strings, serialized in the fixed order car code, begin, end.
 */
using System.Runtime.Serialization;

namespace RFInterfaceLib
{
    [DataContract]
    public class AppointmentInfo
    {
        /// <summary>
        /// 车牌号
        /// </summary>
        [DataMember(Order = 0)]
        public string carCode { get; set; }

        /// <summary>
        /// 预约开始时间
        /// </summary>
        [DataMember(Order = 1)]
        public string beginTime { get; set; }

        /// <summary>
        /// 预约结束时间
        /// </summary>
        [DataMember(Order = 2)]
        public string endTime { get; set; }
    }
}

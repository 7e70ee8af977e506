/*
 * Contract pair for one local entry or exit record. The request carries the plate, both channel
 * ids and both times as strings, with nothing parsed or checked here. The response adds nothing
 * beyond ResponseBase's code and message.
 */
using System.Runtime.Serialization;
using RFInterfaceModel.Core;

namespace RFInterfaceModel.LocalParkingData
{
    /// <summary>
    /// 本地进出场数据
    /// </summary>
    [DataContract]
    public class LocalInOrOutRequest
    {
        [DataMember(Order = 0)]
        public string requestName { get; set; }

        [DataMember(Order = 1)]
        public string type { get; set; }

        [DataMember(Order = 2)]
        public string carCode { get; set; }

        /// <summary>
        /// Both channel ids are strings here, while ChannelInfoClass keeps channelID as an int.
        /// </summary>
        [DataMember(Order = 3)]
        public string inChannelId { get; set; }

        [DataMember(Order = 4)]
        public string outChannelId { get; set; }

        [DataMember(Order = 5)]
        public string inTime { get; set; }

        [DataMember(Order = 6)]
        public string outTime { get; set; }
    }

    /// <summary>
    /// 本地进出场数据返回
    /// </summary>
    [DataContract]
    public class LocalInOrOutResponse : ResponseBase
    {
    }
}

/*
 * Every response type inherits this pair, and under data-contract ordering these two members
 * serialize before any member of a derived class.
 */
using System.Runtime.Serialization;

namespace RFInterfaceModel.Core
{
    /// <summary>
    /// 所有返回的公共部分：返回码与说明
    /// </summary>
    [DataContract]
    public class ResponseBase
    {
        [DataMember(Order = 0)]
        public int resCode { get; set; }

        [DataMember(Order = 1)]
        public string resMsg { get; set; }
    }
}

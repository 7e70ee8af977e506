using System;
using Util;

#region 客户端转发相关类
namespace RFInterfaceLib.Client
{
    /// <summary>
    /// 实现客户端转发监测的客户端访问
    /// </summary> 
    public class ReconciliationClient
    {
        /// <summary>
        /// 【4.3平台对账接口】 
        /// 提供指定日期的收费数据信息。例如：查询昨日信息
        /// </summary>
        /// <param name="dt"></param>
        public static void SendOneDayChargeRecordsInfo(DateTime dt)
        {

        }

        private static bool IsObjectNullOrEmpty(object obj)
        {

            return obj == null || obj.ToString() == string.Empty;

        }
    }
}

#endregion

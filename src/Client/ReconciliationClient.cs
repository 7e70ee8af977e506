/*
 * Builds one day's charge-record reconciliation report and posts it through the client interface
 * configured under the name "Reconciliation". SendOneDayChargeRecordsInfo first looks up that
 * configuration. It then queries the day's charge rows, turns each row into a JSON object with
 * money in cents, and wraps the records with the date and a count. It hands the serialized text to
 * HttpClient.HttpSend. Any failure along the way is logged and not rethrown.
 */
using System;
using System.Data;
using ACS_Parking.DBUtility;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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
            try
            {
                TransProp tp = InterfaceConfigInfo.GetTransPropClientByName("Reconciliation");
                // With no "Reconciliation" client entry configured, nothing is queried or sent.
                if (tp == null)
                {
                    return;
                }
                // The half-open range from dt.Date up to, but not including, the next midnight
                // covers the whole calendar day whatever time dt carries; a dt at 15:30 still
                // selects from that day's midnight onward.
                DataSet ds = DbHelperMySQL.Query("select * from tc_chargerecordinfo where ChargeDate>=@begin and ChargeDate<@end order by RecordId",
                    new MySqlParameter("@begin", dt.Date), new MySqlParameter("@end", dt.Date.AddDays(1)));
                JArray records = new JArray();
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    records.Add(new JObject(
                        new JProperty("recordID", row["RecordId"].ToString()),
                        new JProperty("carCode", IsObjectNullOrEmpty(row["CarCode"]) ? "" : row["CarCode"].ToString()),
                        new JProperty("inTime", IsObjectNullOrEmpty(row["InTime"]) ? "" : Convert.ToDateTime(row["InTime"]).ToString("yyyy-MM-dd HH:mm:ss")),
                        new JProperty("payTime", Convert.ToDateTime(row["ChargeDate"]).ToString("yyyy-MM-dd HH:mm:ss")),
                        new JProperty("chargeMoney", ToCents(row["ReceivableAmount"])),
                        new JProperty("paidMoney", ToCents(row["RealChargeAmount"])),
                        new JProperty("JMMoney", ToCents(row["ReductionAmount"]))
                    ));
                }
                JObject jo = new JObject(
                    new JProperty("date", dt.ToString("yyyy-MM-dd")),
                    new JProperty("totalCount", records.Count),
                    new JProperty("chargeRecords", records)
                );
                HttpClient.HttpSend("Reconciliation", JsonConvert.SerializeObject(jo));
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("发送对账数据异常" + ex.ToString());
            }
        }

        private static int ToCents(object obj)
        {
            // The decimal is scaled by 100 and the cast truncates toward zero: 12.345 becomes
            // 1234.5, then 1234; null or empty gives 0.
            return IsObjectNullOrEmpty(obj) ? 0 : (int)(Convert.ToDecimal(obj) * 100);
        }

        private static bool IsObjectNullOrEmpty(object obj)
        {

            // DBNull.Value.ToString() yields an empty string, so database NULL columns count as
            // empty here.
            return obj == null || obj.ToString() == string.Empty;

        }
    }
}

#endregion

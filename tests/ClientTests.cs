/*
 * Runs the upload clients and the local forwarding endpoint against a test platform, then reads
 * what the platform received through Platform.Received and checks how client state and the
 * database changed. Charge-record uploads keep a RecordId mark in DBConfigInfo and send only rows
 * past it. Local requests the platform cannot take are kept in tc_notuploadinterfacerecords, and
 * ReSendClient sends them later. Tests that stop the platform start it again in finally, so the
 * rest of the collection still has a platform to talk to.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RFInterfaceLib.Client;
using Xunit;

namespace RFInterfaceLib.Tests
{
    /// <summary>
    /// 上传客户端与本地数据转发，发往测试用的平台
    /// </summary>
    [Collection("Server")]
    public class ClientTests
    {
        /// <summary>
        /// Inserts a charge row with 5 yuan receivable, 4 paid and 1 reduced, entered one hour
        /// before chargeDate.
        /// </summary>
        private static void AddChargeRecord(string carCode, DateTime chargeDate)
        {
            Api.Exec("insert into tc_chargerecordinfo (CarCode, InTime, ChargeDate, ReceivableAmount, RealChargeAmount, ReductionAmount, ChargeType) values (@p0, @p1, @p2, 5, 4, 1, 1)",
                carCode, chargeDate.AddHours(-1), chargeDate);
        }

        /// <summary>
        /// Reads back the stored upload mark, the last RecordId the charge uploader counts as sent.
        /// </summary>
        private static int Mark()
        {
            return int.Parse(DBConfigInfo.GetValue("interface_upload_charge_records_recordid"));
        }

        [Fact]
        public void UploadChargeRecord_SendsRowsAfterMarkAndKeepsMarkWhenPlatformSilent()
        {
            // Setting the mark to the current highest RecordId, or 0 on an empty table, means only
            // the rows added below get uploaded.
            DBConfigInfo.interface_upload_charge_records_recordid = Convert.ToInt32(Api.Rows("select ifnull(max(RecordId), 0) from tc_chargerecordinfo")[0][0]);
            string carCode = Api.NewPlate();
            AddChargeRecord(carCode, DateTime.Now);
            AddChargeRecord(carCode, DateTime.Now);
            List<int> ids = Api.Rows("select RecordId from tc_chargerecordinfo where CarCode=@p0 order by RecordId", carCode).Cast<DataRow>().Select(row => (int)row[0]).ToList();
            // Clearing InTime on the first row checks that a null entry time is sent as an empty
            // string.
            Api.Exec("update tc_chargerecordinfo set InTime=null where RecordId=@p0", ids[0]);

            ChargeRecordsClient.UploadChargeRecord();
            List<JObject> sent = Platform.Received("/ChargeRecords", item => (string)item["carCode"] == carCode);
            // Both rows arrive in RecordId order, and the 4 yuan paid is sent as 400 cents.
            Assert.Equal(ids, sent.Select(item => int.Parse((string)item["recordID"])));
            Assert.Equal("", (string)sent[0]["inTime"]);
            Assert.Equal(400, (int)sent[0]["paidMoney"]);
            // After a successful upload the mark has moved to the last row sent.
            Assert.Equal(ids[1], Mark());

            AddChargeRecord(carCode, DateTime.Now);
            Platform.Stop();
            try
            {
                // With the platform stopped the third row cannot be delivered, so the mark must
                // stay on the second row and the third is sent next time.
                ChargeRecordsClient.UploadChargeRecord();
            }
            finally
            {
                Platform.Start();
            }
            Assert.Equal(ids[1], Mark());
        }

        [Fact]
        public void UpLoadBerthNumber_SendsExternalLotTotalsSigned()
        {
            // Counting earlier posts first lets the test pick out the one this call makes.
            int before = Platform.Received("/BerthNumber", item => true).Count;
            BerthNumberClient.UpLoadBerthNumber();
            JObject sent = Platform.Received("/BerthNumber", item => true)[before];
            DataRow lot = Api.Rows("select * from tc_parkinglotinfo where RecordId=1")[0];
            // The totals come from lot 1: 100 spaces, its parked count and its remaining count.
            Assert.Equal(100, (int)sent["totalNum"]);
            Assert.Equal(lot["StopCw"], (int)sent["totalStopNum"]);
            Assert.Equal(lot["PrepCw"], (int)sent["totalRemainNum"]);
            //TimestrampPackageClient：时间戳与签名
            Assert.Equal(Util.MD5Encrypt.StringToMD5Hash((string)sent["timestramp"] + "rfkey"), (string)sent["sign"]);
        }

        [Fact]
        public void LocalDataTrans_ForwardsWithTotalsAndChannelAndKeepsUnsentTypeOne()
        {
            string carCode = Api.NewPlate();
            // The local endpoint answers at once, echoing the request name, and forwards the body
            // to the platform path of the same name.
            JObject answer = JObject.Parse(Api.Post("http://127.0.0.1:8700/LocalDataTrans/", JsonConvert.SerializeObject(new { requestName = "AfterOut", type = "1", outChannelId = "2", carCode })));
            Assert.Equal("收到/AfterOut", (string)answer["resMsg"]);
            JObject sent = Platform.Received("/AfterOut", item => (string)item["carCode"] == carCode).Single();
            // The forwarded body gains the name of outChannelId 2 and the lot total.
            Assert.Equal("东门出口", (string)sent["channelName"]);
            Assert.Equal(100, (int)sent["totalNum"]);

            Platform.Stop();
            try
            {
                // With the platform down, a type 1 request is kept in tc_notuploadinterfacerecords
                // instead of being lost.
                Api.Post("http://127.0.0.1:8700/LocalDataTrans/", JsonConvert.SerializeObject(new { requestName = "AfterIn", type = "1", inChannelId = "1", carCode }));
            }
            finally
            {
                Platform.Start();
            }
            // The newest kept row is the enriched body, which already holds the channel name for
            // inChannelId 1.
            JObject kept = JObject.Parse((string)Api.Rows("select SerialData from tc_notuploadinterfacerecords order by RecordID desc")[0][0]);
            Assert.Equal(carCode, (string)kept["carCode"]);
            Assert.Equal("东门入口", (string)kept["channelName"]);
        }

        [Fact]
        public void UpLoadReSendData_SendsOldestKeptRecordAndDeletesIt()
        {
            // Emptying the table first makes the inserted row the oldest, which is the one
            // UpLoadReSendData sends.
            Api.Exec("delete from tc_notuploadinterfacerecords");
            string carCode = Api.NewPlate();
            Api.Exec("insert into tc_notuploadinterfacerecords (SerialData, AddDate) values (@p0, now())", JsonConvert.SerializeObject(new { requestName = "AfterIn", inChannelId = "1", carCode }));
            ReSendClient.UpLoadReSendData();
            JObject sent = Platform.Received("/ReSend", item => (string)item["carCode"] == carCode).Single();
            // The resent body carries the kept inChannelId as channelId and the row's RecordID,
            // and the row is deleted once it has been sent.
            Assert.Equal("1", (string)sent["channelId"]);
            Assert.NotNull(sent["RecordID"]);
            Assert.Empty(Api.Rows("select * from tc_notuploadinterfacerecords"));
        }

        [Fact]
        public void SendOneDayChargeRecordsInfo_SendsThatDaysRecords()
        {
            DateTime day = DateTime.Today.AddDays(-3);
            string carCode = Api.NewPlate();
            // One record falls on the chosen day and one on the day after; only the first should
            // be sent.
            AddChargeRecord(carCode, day.AddHours(10));
            AddChargeRecord(carCode, day.AddDays(1).AddHours(10));
            ReconciliationClient.SendOneDayChargeRecordsInfo(day);
            // Last is used because earlier runs may already have sent the same date.
            JObject sent = Platform.Received("/Reconciliation", item => (string)item["date"] == day.ToString("yyyy-MM-dd")).Last();
            JToken record = sent["chargeRecords"].Single(item => (string)item["carCode"] == carCode);
            Assert.Equal(Api.Time(day.AddHours(10)), (string)record["payTime"]);
            // Receivable 5 yuan and reduction 1 yuan arrive as 500 and 100 cents, with the charge
            // date as payTime.
            Assert.Equal(500, (int)record["chargeMoney"]);
            Assert.Equal(100, (int)record["JMMoney"]);
        }

        [Fact]
        public void InOutRecordsClient_SendsEachRow()
        {
            string carCode = Api.Park(5);
            // The client posts each row of the query it is given, keeping the column names as JSON
            // keys.
            new InOutRecordsClient { sqlStr = "select CarCode, Crdtm, InOrOut, ChannelID from tc_usercrdtm where CarCode='" + carCode + "'" }.DoWork();
            JObject sent = Platform.Received("/InOutRecords", item => (string)item["CarCode"] == carCode).Single();
            Assert.Equal(0, (int)sent["InOrOut"]);
            Assert.Equal(1, (int)sent["ChannelID"]);
            // A car parked 5 minutes ago shows as an entry (InOrOut 0) on channel 1 at about that
            // time.
            Assert.Equal(Api.Time(DateTime.Now.AddMinutes(-5)).Substring(0, 15), ((string)sent["Crdtm"]).Substring(0, 15));
        }
    }
}

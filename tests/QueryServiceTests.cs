/*
 * Calls the terminal download and query services and checks their answers against the seeded
 * station, channels, operators, discount and charge rules, system parameters and lot.
 * Station-bound queries take a stationNo and answer 1 for a station that does not exist, and one
 * theory checks this for all five of them. The operator list test also reads the day's log file to
 * make sure the passwords sent to the terminal are not written to the log.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RFInterfaceLib.Tests
{
    /// <summary>
    /// 终端下载与查询类服务
    /// </summary>
    [Collection("Server")]
    public class QueryServiceTests
    {
        [Fact]
        public void GetServerTime_AnswersNow()
        {
            JObject response = Api.Call("GetServerTime", new { stationNo = "T001" });
            Assert.Equal(0, (int)response["resCode"]);
            // The server clock must be within one minute of the test machine's clock.
            Assert.InRange(DateTime.Parse((string)response["serverTime"]), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void DownLoadInfo_StationSerial_AnswersStationAndBillSettings()
        {
            // A terminal identifies itself by serial number and gets back its station number,
            // description and bill settings.
            JObject response = Api.Call("DownLoadInfo", new { stationNumber = "SN0001" });
            Assert.Equal(0, (int)response["resCode"]);
            Assert.Equal("T001", (string)response["stationNo"]);
            Assert.Equal("自助缴费终端", (string)response["stationDesc"]);
            Assert.Equal(1, (int)response["isPrintBill"]);
            Assert.Equal(0, (int)response["isUseCard"]);
            Assert.Equal("停车缴费凭据", (string)response["billTitle"]);

            // An empty serial answers 1.
            Assert.Equal(1, (int)Api.Call("DownLoadInfo", new { stationNumber = "" })["resCode"]);
        }

        [Theory]
        [InlineData("GetChannelInfo")]
        [InlineData("GetOperatorList")]
        [InlineData("GetDiscountRuleInfo")]
        [InlineData("GetChargeRuleList")]
        [InlineData("GetSystemParamInfo")]
        public void StationQueries_UnknownStation_AnswerInvalidStation(string service)
        {
            // Each station-bound service answers 1 for an unknown station.
            Assert.Equal(1, (int)Api.Call(service, new { stationNo = "X999" })["resCode"]);
        }

        [Fact]
        public void GetChannelInfo_AnswersChannels()
        {
            JObject response = Api.Call("GetChannelInfo", new { stationNo = "T001" });
            Assert.Equal(0, (int)response["resCode"]);
            // Channel 1 is an entry channel (inOrOut 0) that uses charge rule 1.
            JToken channel = response["channelList"].Single(item => (int)item["channelID"] == 1);
            Assert.Equal("东门入口", (string)channel["channelName"]);
            Assert.Equal(0, (int)channel["inOrOut"]);
            Assert.Equal(1, (int)channel["chargeRuleID"]);
        }

        [Fact]
        public void GetOperatorList_AnswersOperators()
        {
            JObject response = Api.Call("GetOperatorList", new { stationNo = "T001" });
            Assert.Equal(0, (int)response["resCode"]);
            JToken op = response["operatorList"].Single(item => (string)item["userAccount"] == "admin");
            // The answer carries the operator's password and end time.
            Assert.Equal("123456", (string)op["userPassword"]);
            Assert.Equal("2124-01-01 08:00:00", (string)op["endTime"]);
            // The log is a daily file under Log in the base directory, named after the current
            // date.
            string[] log = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log"));
            // The most recent log line for this answer must not contain the password.
            Assert.DoesNotContain("123456", log.Last(line => line.Contains("获取操作员账户信息，返回")));
        }

        [Fact]
        public void GetDiscountRuleInfo_AnswersRulesByKind()
        {
            JObject response = Api.Call("GetDiscountRuleInfo", new { stationNo = "T001" });
            Assert.Equal(0, (int)response["resCode"]);
            // Finds the first rule of a discount type and reads its amount; types 2, 3 and 4 are
            // seeded with 60, 8 and 200.
            Func<int, double> amount = kind => (double)response["discountList"].First(item => (int)item["discountType"] == kind)["discountAmounts"];
            Assert.Equal(60, amount(2));
            Assert.Equal(8, amount(3));
            Assert.Equal(200, amount(4));
        }

        [Fact]
        public void GetChargeRuleList_AnswersTemporaryRulesWithData()
        {
            JObject response = Api.Call("GetChargeRuleList", new { stationNo = "T001" });
            Assert.Equal(0, (int)response["resCode"]);
            // Only temporary rules are listed, so the single entry is the seeded temporary rule,
            // with its data given as a hex string.
            JToken rule = Assert.Single(response["chargeRuleList"]);
            Assert.Equal(1, (int)rule["chargeRuleID"]);
            Assert.Equal("000001F4003C000F", (string)rule["chargeRuleDataHex"]);
        }

        [Fact]
        public void GetSystemParamInfo_AnswersHostSettings()
        {
            JObject response = Api.Call("GetSystemParamInfo", new { stationNo = "T001" });
            Assert.Equal(0, (int)response["resCode"]);
            Assert.Equal("P0001", (string)response["carParkID"]);
            Assert.Equal("parking", (string)response["aliyunBucketName"]);
            Assert.Equal("departure/", (string)response["aliyunparkingDepartureDir"]);
        }

        [Fact]
        public void GetParkingLotInfo_AnswersTotalsAndEachLot()
        {
            // The request takes no fields.
            JObject response = Api.Call("GetParkingLotInfo", new { });
            Assert.Equal(0, (int)response["resCode"]);
            JToken lot = response["parkingLotInfo"].Single(item => (int)item["parkingLotId"] == 1);
            Assert.Equal("外场", (string)lot["parkingLotName"]);
            Assert.Equal(100, (int)response["totalNum"]);
            // Lot 1's remaining count equals the total remaining, and parked plus remaining adds
            // up to the 100 spaces.
            Assert.Equal((int)lot["totalRemainNum"], (int)response["totalRemainNum"]);
            Assert.Equal(100, (int)response["totalStopNum"] + (int)response["totalRemainNum"]);
        }

        [Fact]
        public void GetTempTotalMoney_ChargesInChannelRule()
        {
            DateTime end = DateTime.Now;
            // Asks for the charge total over the last three hours, which is expected to be 1500
            // cents.
            JObject response = Api.Call("GetTempTotalMoney", new { beginTime = Api.Time(end.AddHours(-3)), endTime = Api.Time(end) });
            Assert.Equal(0, (int)response["resCode"]);
            Assert.Equal(1500, (int)response["totalMoney"]);
        }

        [Fact]
        public void GetGateControlInfo_ControlsChannelAndRejectsUnknownType()
        {
            // Control types 1 and 3 are accepted on channels 1 and 2.
            Assert.Equal(0, (int)Api.Call("GetGateControlInfo", new { channelID = 1, controlType = 1, reason = "测试" })["resCode"]);
            Assert.Equal(0, (int)Api.Call("GetGateControlInfo", new { channelID = 2, controlType = 3, reason = "测试" })["resCode"]);
            // Type 5 and channel 99 are both unknown, and each answers 1.
            Assert.Equal(1, (int)Api.Call("GetGateControlInfo", new { channelID = 1, controlType = 5, reason = "测试" })["resCode"]);
            Assert.Equal(1, (int)Api.Call("GetGateControlInfo", new { channelID = 99, controlType = 1, reason = "测试" })["resCode"]);
        }
    }
}

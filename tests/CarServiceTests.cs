/*
 * Drives the temporary-car services through Api.Call against a running server and checks both the
 * JSON answers and the database rows they leave behind. Api.Park(n) parks a fresh plate with an
 * entry n minutes back, which the fee and entry-time checks confirm, so each test works on its own
 * car. Amounts in requests and answers are in cents, while the charge table holds yuan, so 800
 * comes back as 8m. The Server collection keeps these tests from running in parallel with the
 * others that share the same database and platform.
 */
using System;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RFInterfaceLib.Tests
{
    /// <summary>
    /// 临时车：入场、查询、计费、减免、缴费
    /// </summary>
    [Collection("Server")]
    public class CarServiceTests
    {
        /// <summary>
        /// Reads lot 1's parked and remaining space counts as a pair; a car entering should raise
        /// the first by one and lower the second by one.
        /// </summary>
        private static int[] LotCounts()
        {
            DataRow row = Api.Rows("select StopCw, PrepCw from tc_parkinglotinfo where RecordId=1")[0];
            return new[] { Convert.ToInt32(row["StopCw"]), Convert.ToInt32(row["PrepCw"]) };
        }

        [Fact]
        public void AddCardInRecord_ParksCarAndMovesLotCounts()
        {
            int[] before = LotCounts();
            string carCode = Api.Park(10);
            // GetCarInfo answering 0 confirms the car is now found as parked.
            Assert.Equal(0, (int)Api.Call("GetCarInfo", new { carCode })["resCode"]);
            Assert.Equal(new[] { before[0] + 1, before[1] - 1 }, LotCounts());
        }

        [Fact]
        public void AddCardInRecord_CarWithoutPlate_MovesCountsOnlyWhenParameter35Says()
        {
            try
            {
                // Parameter 35 is set to 0 for the no-plate entry and set back to 1 in finally, so
                // a failing assert cannot leave other tests with the changed setting.
                Api.Exec("update pb_sysparam set IntParam=0 where ID=35");
                int[] before = LotCounts();
                // The entry carries only a serial and no carCode; with the parameter at 0 the lot
                // counts must stay as they were.
                Assert.Equal(0, (int)Api.Call("AddCardInRecord", new { inTime = Api.Time(DateTime.Now), channelID = 1, chargeRuleID = 1, serial = "S" + Api.NewPlate() })["resCode"]);
                Assert.Equal(before, LotCounts());
            }
            finally
            {
                Api.Exec("update pb_sysparam set IntParam=1 where ID=35");
            }
        }

        [Fact]
        public void GetCarCodes_PartOfPlate_AnswersParkedCarsAndNeedsTwoCharacters()
        {
            string carCode = Api.Park(10);
            // Dropping the first two characters leaves a partial plate that must still find the
            // parked car.
            JObject response = Api.Call("GetCarCodes", new { carCode = carCode.Substring(2) });
            Assert.Equal(0, (int)response["resCode"]);
            JToken car = response["carCodes"].Single(item => (string)item["carCode"] == carCode);
            // Only the first 15 characters of the entry time are compared, so the seconds that
            // pass between parking and querying do not matter.
            Assert.Equal(Api.Time(DateTime.Now.AddMinutes(-10)).Substring(0, 15), ((string)car["inTime"]).Substring(0, 15));

            // A single character is too short for a search and answers 3.
            Assert.Equal(3, (int)Api.Call("GetCarCodes", new { carCode = "A" })["resCode"]);
        }

        [Fact]
        public void GetCarInfo_ParkedCar_AnswersFeeAndMatchesLastSixCharacters()
        {
            string carCode = Api.Park(90);
            JObject response = Api.Call("GetCarInfo", new { carCode });
            Assert.Equal(0, (int)response["resCode"]);
            // After 90 minutes the seeded temporary rule charges 1000 cents, and parkingSeconds is
            // 90 × 60 = 5400, with up to a minute of slack.
            Assert.Equal(1000, (int)response["chargeMoney"]);
            Assert.InRange(int.Parse((string)response["parkingSeconds"]), 5400, 5460);

            // Only the first character differs, so there is no exact match; the service answers 1
            // and returns the parked plate it matched on the remaining characters.
            JObject similar = Api.Call("GetCarInfo", new { carCode = "湘" + carCode.Substring(1) });
            Assert.Equal(1, (int)similar["resCode"]);
            Assert.Equal(carCode, (string)similar["carCode"]);

            // A plate that was never parked answers 3.
            Assert.Equal(3, (int)Api.Call("GetCarInfo", new { carCode = "京Z00000" })["resCode"]);
        }

        [Fact]
        public void GetDiscountMoney_RuleIds_AnswersDiscountAndRejectsWrongFee()
        {
            string carCode = Api.Park(90);
            var queryJMList = new[] { new { discountRuleId = 1 }, new { discountRuleId = 2 }, new { discountRuleId = 3 } };
            // The three rule ids together take 800 off a 1000-cent fee. The details come back in
            // rule order with discount types 2, 3 and 4, and the third is worth 200.
            JObject response = Api.Call("GetDiscountMoney", new { carCode, chargeMoney = 1000, payTime = Api.Time(DateTime.Now), queryJMList });
            Assert.Equal(0, (int)response["resCode"]);
            Assert.Equal(800, (int)response["JMMoney"]);
            Assert.Equal(new[] { 2, 3, 4 }, response["detialJMList"].Select(item => (int)item["discountType"]));
            Assert.Equal("200", (string)response["detialJMList"][2]["discountValueMoney"]);

            // The same rules against a fee of 900 fail the total check, so chargeMoney has to
            // agree with the fee the server computes for the car.
            JObject wrong = Api.Call("GetDiscountMoney", new { carCode, chargeMoney = 900, payTime = Api.Time(DateTime.Now), queryJMList });
            Assert.Equal("总金额校验不一致", (string)wrong["resMsg"]);
        }

        [Fact]
        public void AddChargeInfo_FullPayment_SavesRecordAndCarOwesNothing()
        {
            string carCode = Api.Park(90);
            var chargeJMList = new[] { new { discountRuleId = 3 } };
            // paidMoney 800 plus JMMoney 200 equals chargeMoney 1000; discount rule 3 is the
            // 200-cent reduction of type 4.
            JObject response = Api.Call("AddChargeInfo", new { carCode, chargeMoney = 1000, paidMoney = 800, JMMoney = 200, payTime = Api.Time(DateTime.Now), chargeType = "1", chargeSource = "APP", stationNo = "T001", chargeJMList });
            Assert.Equal(0, (int)response["resCode"]);
            DataRow record = Api.Rows("select * from tc_chargerecordinfo where CarCode=@p0", carCode).Cast<DataRow>().Single();
            // Stored amounts are in yuan: 800 cents become 8m and 200 become 2m, and the reduction
            // name ends with the discount type after the @.
            Assert.Equal(8m, record["RealChargeAmount"]);
            Assert.Equal(2m, record["ReductionAmount"]);
            Assert.Equal("减免2元@4", record["ReductionName"]);
            // Once the fee is paid in full, the same car owes nothing.
            Assert.Equal(0, (int)Api.Call("GetCarInfo", new { carCode })["chargeMoney"]);
        }

        [Fact]
        public void AddChargeInfo_RejectsWrongSumMissingCarAndUnknownDiscountType()
        {
            string carCode = Api.Park(90);
            string payTime = Api.Time(DateTime.Now);
            // 500 + 200 falls short of 1000 and answers 2.
            Assert.Equal(2, (int)Api.Call("AddChargeInfo", new { carCode, chargeMoney = 1000, paidMoney = 500, JMMoney = 200, payTime, chargeType = "1" })["resCode"]);
            Assert.Equal(3, (int)Api.Call("AddChargeInfo", new { carCode = "京Z00000", chargeMoney = 1000, paidMoney = 1000, payTime, chargeType = "1" })["resCode"]);
            var customizedChargeJMList = new[] { new { chargeJMType = 9, chargeJMMoney = 100 } };
            // Customized discount type 9 is unknown and answers 6.
            Assert.Equal(6, (int)Api.Call("AddChargeInfo", new { carCode, chargeMoney = 1000, paidMoney = 1000, payTime, chargeType = "1", customizedChargeJMList })["resCode"]);
            // None of the three rejected calls may leave a charge record behind.
            Assert.Empty(Api.Rows("select * from tc_chargerecordinfo where CarCode=@p0", carCode));
        }
    }
}

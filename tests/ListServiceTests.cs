/*
 * Covers reservations, black and white list entries and long-term users through Api.Call, checking
 * the answers and the rows left in tc_appointment, tc_userinfo and tc_chargerecordinfo. Each test
 * uses its own new plate. A call for a plate that already has an entry updates that entry instead
 * of adding a second one. Fees are sent in cents and stored in yuan.
 */
using System;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RFInterfaceLib.Tests
{
    /// <summary>
    /// 预约、黑白名单、长期车
    /// </summary>
    [Collection("Server")]
    public class ListServiceTests
    {
        [Fact]
        public void AddReservation_AddUpdateCancel()
        {
            string carCode = Api.NewPlate();
            string endTime = Api.Time(DateTime.Now.AddHours(2));
            // A second call for the same plate updates the one reservation instead of adding
            // another.
            Assert.Equal(0, (int)Api.Call("AddReservation", new { carCode, endTime, fee = 500, note = "首次" })["resCode"]);
            Assert.Equal(0, (int)Api.Call("AddReservation", new { carCode, endTime, fee = 600, note = "修改" })["resCode"]);
            DataRow row = Api.Rows("select * from tc_appointment where CarCode=@p0", carCode).Cast<DataRow>().Single();
            Assert.Equal("修改", row["Remark1"]);
            // 600 cents are stored as 6m, and Flag 1 marks the reservation as active.
            Assert.Equal(6m, row["Fee"]);
            Assert.Equal(1, row["Flag"]);

            // act "0" cancels by setting Flag to 0; the row itself stays.
            Assert.Equal(0, (int)Api.Call("AddReservation", new { carCode, act = "0" })["resCode"]);
            Assert.Equal(0, Api.Rows("select Flag from tc_appointment where CarCode=@p0", carCode)[0]["Flag"]);
        }

        [Fact]
        public void AddReservation_EndTimeInPast_Rejected()
        {
            // An end time that has already passed answers 1.
            Assert.Equal(1, (int)Api.Call("AddReservation", new { carCode = Api.NewPlate(), endTime = Api.Time(DateTime.Now.AddHours(-1)) })["resCode"]);
        }

        [Fact]
        public void BlackOrWhiteCar_AddReadUpdateDelete()
        {
            string carCode = Api.NewPlate();
            // Type 6 with a date range and a note is read back unchanged.
            Assert.Equal(0, (int)Api.Call("EditBlackOrWhiteCar", new { carCode, type = 6, beginTime = "2026-01-01 00:00:00", endTime = "2026-12-31 23:59:59", note = "白名单" })["resCode"]);
            JObject read = Api.Call("GetBlackOrWhiteCar", new { carCode });
            Assert.Equal(0, (int)read["resCode"]);
            Assert.Equal(6, (int)read["type"]);
            Assert.Equal("2026-01-01 00:00:00", (string)read["beginTime"]);
            Assert.Equal("2026-12-31 23:59:59", (string)read["endTime"]);
            Assert.Equal("白名单", (string)read["note"]);

            // Editing the same plate with type 7 replaces the earlier entry's type, range and
            // note.
            Assert.Equal(0, (int)Api.Call("EditBlackOrWhiteCar", new { carCode, type = 7, beginTime = "2026-02-01 00:00:00", endTime = "2027-01-31 23:59:59", note = "黑名单" })["resCode"]);
            read = Api.Call("GetBlackOrWhiteCar", new { carCode });
            Assert.Equal(7, (int)read["type"]);
            Assert.Equal("黑名单", (string)read["note"]);

            // act "0" removes the entry, so the read that follows answers 1.
            Assert.Equal(0, (int)Api.Call("EditBlackOrWhiteCar", new { carCode, act = "0" })["resCode"]);
            Assert.Equal(1, (int)Api.Call("GetBlackOrWhiteCar", new { carCode })["resCode"]);

            //类型0可不带起止时间
            Assert.Equal(0, (int)Api.Call("EditBlackOrWhiteCar", new { carCode, type = 0 })["resCode"]);
            // With no times given, type 0 comes back with a fixed far-future end time.
            read = Api.Call("GetBlackOrWhiteCar", new { carCode });
            Assert.Equal(0, (int)read["type"]);
            Assert.Equal("2200-01-01 00:00:00", (string)read["endTime"]);
        }

        [Fact]
        public void EditBlackOrWhiteCar_UnknownType_Rejected()
        {
            // Type 5 is not one of the accepted types and answers 1.
            Assert.Equal(1, (int)Api.Call("EditBlackOrWhiteCar", new { carCode = Api.NewPlate(), type = 5, beginTime = "2026-01-01 00:00:00", endTime = "2026-12-31 23:59:59" })["resCode"]);
        }

        /// <summary>
        /// Inserts a long-term user on charge rule 2 with an end date at midnight and returns its
        /// plate.
        /// </summary>
        private static string AddMonthlyCar()
        {
            string carCode = Api.NewPlate();
            Api.Exec("insert into tc_userinfo (CarCode, ChargeRuleID, Bgndt, Enddt) values (@p0, 2, '2026-01-01 00:00:00', '2026-12-31 00:00:00')", carCode);
            return carCode;
        }

        [Fact]
        public void GetLongUserInfo_MonthlyCar_AnswersDatesAndRule()
        {
            string carCode = AddMonthlyCar();
            JObject response = Api.Call("GetLongUserInfo", new { carCode });
            Assert.Equal(0, (int)response["resCode"]);
            Assert.Equal("2026-01-01 00:00:00", (string)response["beginTime"]);
            // The stored midnight end is answered as the last second of that day.
            Assert.Equal("2026-12-31 23:59:59", (string)response["endTime"]);
            // Rule 2 is answered as 30000 cents for a count of 1 of rule type 1.
            Assert.Equal(30000, (int)response["rule"]["ruleAmount"]);
            Assert.Equal(1, (int)response["rule"]["ruleCount"]);
            Assert.Equal(1, (int)response["rule"]["ruleType"]);

            Assert.Equal(1, (int)Api.Call("GetLongUserInfo", new { carCode = Api.NewPlate() })["resCode"]);
        }

        [Fact]
        public void RenewalLongUser_LaterEndTime_MovesEndAndRecordsCharge()
        {
            string carCode = AddMonthlyCar();
            // A later end time moves Enddt forward and records the 30000-cent payment as 300 yuan.
            JObject response = Api.Call("RenewalLongUser", new { carCode, endTime = "2027-12-31 00:00:00", payTime = Api.Time(DateTime.Now), chargeMoney = 30000, chargeType = "1", amountType = "月租", stationNo = "T001" });
            Assert.Equal(0, (int)response["resCode"]);
            Assert.Equal(new DateTime(2027, 12, 31), Api.Rows("select Enddt from tc_userinfo where CarCode=@p0", carCode)[0]["Enddt"]);
            Assert.Equal(300m, Api.Rows("select RealChargeAmount from tc_chargerecordinfo where CarCode=@p0", carCode)[0]["RealChargeAmount"]);

            // An end time earlier than the current one answers 2.
            Assert.Equal(2, (int)Api.Call("RenewalLongUser", new { carCode, endTime = "2027-01-01 00:00:00", payTime = Api.Time(DateTime.Now), chargeMoney = 100 })["resCode"]);
        }
    }
}

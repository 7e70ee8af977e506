/*
 * Exercises interface startup end to end through the shared Server collection fixture, covering
 * the shipped XML configuration, a database configuration with temporary rows, and the upload
 * timer. Each test calls local services over HTTP through Api and checks what the Platform
 * listener recorded. That record is shared and never cleared, so tests compare counts taken before
 * and after an action instead of absolute totals. Tests that restart with changed settings restore
 * them in finally blocks, so later tests again see the XML configuration and a one-day upload
 * interval.
 */
using System;
using System.Linq;
using System.Threading;
using RFInterfaceLib.Client;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RFInterfaceLib.Tests
{
    /// <summary>
    /// 启动：读取配置、创建服务并监听、定时上传
    /// </summary>
    [Collection("Server")]
    public class StartTests
    {
        /// <summary>
        /// Posts an empty JSON object to every configured server entry. Each reply must be a JSON
        /// object carrying resCode, except for services whose name ends in LocalDataTransService,
        /// whose reply only has to come back without an error.
        /// </summary>
        [Fact]
        public void Start_FromShippedXml_ServesEveryConfiguredService()
        {
            // Pins the number of server entries in the shipped XML, so adding or removing an entry
            // there means updating this count.
            Assert.Equal(22, InterfaceConfigInfo.xmlConfig.lstTransPropServer.Count);
            foreach (TransProp tp in InterfaceConfigInfo.xmlConfig.lstTransPropServer)
            {
                string answer = Api.Post(tp.url, "{}");
                Assert.True(tp.Name.EndsWith("LocalDataTransService") || JObject.Parse(answer)["resCode"] != null, tp.Name);
            }
        }

        /// <summary>
        /// The first lambda edits the database before the restart under database configuration, and
        /// the second runs against the restarted services.
        /// </summary>
        [Fact]
        public void Start_FromDatabase_ServesConfiguredServices()
        {
            Api.StartFromDatabase(() =>
            {
                Api.AddLoginLoopback("TestDbLogin", 1, 1);
                // Disabling Reconciliation before the restart means no client for it is loaded.
                Api.Exec("update pi_interface set Enable=0 where InterfaceName='Reconciliation'");
            }, () =>
            {
                // Re-enabling the row keeps the database intact for later runs, while the
                // configuration loaded at restart still lacks the client.
                Api.Exec("update pi_interface set Enable=1 where InterfaceName='Reconciliation'");
                Assert.Null(InterfaceConfigInfo.GetTransPropClientByName("Reconciliation"));
                // Baseline count, because the platform record also holds requests from earlier
                // tests.
                int sent = Platform.Received("/Reconciliation", item => true).Count;
                ReconciliationClient.SendOneDayChargeRecordsInfo(DateTime.Today);
                // With no Reconciliation client loaded, sending must post nothing, so the count
                // stays equal to the baseline.
                Assert.Equal(sent, Platform.Received("/Reconciliation", item => true).Count);

                Assert.Equal(23, InterfaceConfigInfo.xmlConfig.lstTransPropServer.Count);
                Assert.Equal("http://127.0.0.1:8800/ChargeRecords", InterfaceConfigInfo.GetTransPropClientByName("ChargeRecords").url);
                //NoPackage 作为服务和客户端的包
                JObject answer = JObject.Parse(HttpClient.HttpSend("TestDbLogin", "{\"userAccount\":\"admin\",\"userPassword\":\"123456\"}"));
                // The loopback client posts admin credentials to the local login service it points
                // at, so a user name in the reply shows that both the server row and the client
                // row were loaded.
                Assert.Equal("管理员", (string)answer["userName"]);
            });
        }

        /// <summary>
        /// Restarts with a 200 ms upload interval so the timer fires well within WaitFor's
        /// five-second limit.
        /// </summary>
        [Fact]
        public void Start_Timer_RunsUploadClientsAndDailyReconciliation()
        {
            string carCode = Api.NewPlate();
            // Seeds a charge record and a pending unsent request, both tagged with a fresh plate,
            // so the waits below match only this test's data.
            Api.Exec("insert into tc_chargerecordinfo (CarCode, InTime, ChargeDate, ReceivableAmount, RealChargeAmount, ReductionAmount, ChargeType) values (@p0, now(), now(), 5, 5, 0, 1)", carCode);
            Api.Exec("insert into tc_notuploadinterfacerecords (SerialData, AddDate) values (@p0, now())", "{\"requestName\":\"AfterIn\",\"carCode\":\"" + carCode + "\"}");
            int berth = Platform.Received("/BerthNumber", item => true).Count;
            try
            {
                InterfaceConfigInfo.uploadInterval = 200;
                Assert.True(InterfaceConfigInfo.Start());
                Assert.NotNull(Platform.WaitFor("/ChargeRecords", item => (string)item["carCode"] == carCode));
                Assert.NotNull(Platform.WaitFor("/ReSend", item => (string)item["carCode"] == carCode));
                // Daily reconciliation is expected for the previous day, formatted yyyy-MM-dd.
                Assert.NotNull(Platform.WaitFor("/Reconciliation", item => (string)item["date"] == DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd")));
                Assert.True(Platform.Received("/BerthNumber", item => true).Count > berth);
            }
            finally
            {
                // Restores the one-day interval so uploads stop firing during other tests, and
                // asserts Start again so a failed restart is reported.
                InterfaceConfigInfo.uploadInterval = TimeSpan.FromDays(1).TotalMilliseconds;
                Assert.True(InterfaceConfigInfo.Start());
                //等正在运行的一轮上传结束
                Thread.Sleep(1000);
            }
        }
    }
}

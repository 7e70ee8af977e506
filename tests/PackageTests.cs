/*
 * Exercises the packages that wrap and unwrap message bodies, the field-mapping configuration, and
 * the local upload extension that answers and forwards local parking requests. The two package
 * tests start a server from database settings with an extra loopback login service. They then call
 * it both through the client HttpClient, which wraps the body, and as raw text on the wire. Field
 * mapping is checked directly on an IPackage with a hand-built TransProp. The extension tests read
 * configuration from the shipped file or from pi_client and post to the test platform.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ACS_Parking.Commons;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RFInterfaceLib.LocalExtend;
using RFInterfaceLib.Packages;
using RFInterfaceModel.LocalParkingData;
using Util;
using Xunit;

namespace RFInterfaceLib.Tests
{
    /// <summary>
    /// 包、字段配置与本地接口扩展
    /// </summary>
    [Collection("Server")]
    public class PackageTests
    {
        /// <summary>
        /// Login request body shared by both package round trips.
        /// </summary>
        private const string Login = "{\"userAccount\":\"admin\",\"userPassword\":\"123456\"}";

        [Fact]
        public void AESHexPackage_ServiceAndClientReadWhatTheOtherWrote()
        {
            byte[] key = Convert.FromBase64String("MTIzNDU2Nzg5MGFiY2RlZg==");
            Api.StartFromDatabase(() => Api.AddLoginLoopback("TestAesLogin", 2, 2), () =>
            {
                // Going through HttpClient, the client side packs and unpacks, so the caller sees
                // plain JSON with resCode 0.
                Assert.Equal(0, (int)JObject.Parse(HttpClient.HttpSend("TestAesLogin", Login))["resCode"]);
                // Posted raw, the body must already be AES ciphertext written as hex, and the
                // answer comes back the same way in upper-case hex.
                string wire = Api.Post("http://127.0.0.1:8700/TestAesLogin/", AESEncryptUtil.AesEncrypt_byte2HexStr(Login, key));
                Assert.Matches("^[0-9A-F]+$", wire);
                Assert.Equal("管理员", (string)JObject.Parse(AESEncryptUtil.AesDecrypt_FromHexStr(wire, key))["userName"]);
            });
            // A package made with an unusable key leaves the body as it was.
            Assert.Equal(Login, new AESHexPackage("不可用的密钥").GetPackage(Login, null));
        }

        [Fact]
        public void TimestrampPackage_AcceptsOnlyFreshMatchingSign()
        {
            Api.StartFromDatabase(() => Api.AddLoginLoopback("TestSignedLogin", 3, 4), () =>
            {
                // HttpClient adds the timestamp and sign itself, so the plain body succeeds.
                Assert.Equal(0, (int)JObject.Parse(HttpClient.HttpSend("TestSignedLogin", Login))["resCode"]);
                // Builds a request with an explicit timestamp and sign so the service's own check
                // can be tested.
                Func<DateTime, string, int> call = (time, sign) => (int)Api.Call("TestSignedLogin", new { userAccount = "admin", userPassword = "123456", timestramp = Api.Time(time), sign })["resCode"];
                DateTime now = DateTime.Now;
                // The sign is the MD5 of the timestamp followed by the shared key; a matching pair
                // answers 0.
                Assert.Equal(0, call(now, MD5Encrypt.StringToMD5Hash(Api.Time(now) + "rfkey")));
                // The same timestamp signed with a different key answers 1.
                Assert.Equal(1, call(now, MD5Encrypt.StringToMD5Hash(Api.Time(now) + "other")));
                // A correct sign on a timestamp 10 minutes old is still rejected as stale.
                Assert.Equal(1, call(now.AddMinutes(-10), MD5Encrypt.StringToMD5Hash(Api.Time(now.AddMinutes(-10)) + "rfkey")));
            });
        }

        [Fact]
        public void GetJsonStr_MapsFieldsBothWays()
        {
            // Each send entry renames OldName to NewName and converts the value by DataType, with
            // DataMode giving the argument for that conversion.
            TransProp tp = new TransProp
            {
                IsTrans = "true",
                lstDataConfigSend = new List<DataConfig>
                {
                    new DataConfig { OldName = "carCode", NewName = "plate", DataType = "string" },
                    new DataConfig { OldName = "state", NewName = "stateName", DataType = "string", DataMode = "{\"0\":\"离场\",\"1\":\"在场\"}" },
                    new DataConfig { OldName = "inTime", NewName = "enterTime", DataType = "DateTime", DataMode = "yyyyMMddHHmmss" },
                    new DataConfig { OldName = "image", NewName = "imageUrl", DataType = "ImagePath", DataMode = "http://img.local/" },
                    new DataConfig { OldName = "money", NewName = "amount", DataType = "double", DataMode = "0.01" },
                    new DataConfig { OldName = "count", NewName = "num", DataType = "int", DataMode = "10" },
                    new DataConfig { OldName = "list", NewName = "items", DataType = "Array" },
                    new DataConfig { OldName = "obj", NewName = "detail", DataType = "Object" },
                    new DataConfig { OldName = "parkId", NewName = "parkingId", DataType = "string", DefaultValue = "P01" },
                    new DataConfig { OldName = "missing", NewName = "gone", DataType = "string" },
                },
                lstDataConfigReceive = new List<DataConfig> { new DataConfig { OldName = "carCode", NewName = "plate", DataType = "string" } },
            };
            IPackage package = new AESHexPackage("");
            JObject sent = JObject.Parse(package.GetPackage(JsonConvert.SerializeObject(new
            {
                carCode = "粤A12345", state = "1", inTime = "2024-01-02 03:04:05", image = "/a.jpg", money = "150", count = "3", list = new[] { 1, 2 }, obj = new { a = 1 },
            }), tp));
            // Send mapping: strings are kept. A JSON-dictionary DataMode maps "1" to its label.
            // DateTime is reformatted to the pattern. ImagePath is prefixed so that a single slash
            // joins the parts. double "150" × 0.01 gives 1.5 and int 3 × 10 gives 30. Arrays and
            // objects pass through unchanged.
            Assert.Equal("粤A12345", (string)sent["plate"]);
            Assert.Equal("在场", (string)sent["stateName"]);
            Assert.Equal("20240102030405", (string)sent["enterTime"]);
            Assert.Equal("http://img.local/a.jpg", (string)sent["imageUrl"]);
            Assert.Equal(1.5, (double)sent["amount"]);
            Assert.Equal(30, (int)sent["num"]);
            Assert.Equal(new[] { 1, 2 }, sent["items"].ToObject<int[]>());
            Assert.Equal(1, (int)sent["detail"]["a"]);
            // parkId is missing from the input, so its DefaultValue fills parkingId; missing has
            // no default and is left out.
            Assert.Equal("P01", (string)sent["parkingId"]);
            Assert.Null(sent["gone"]);
            // Source names are not kept alongside the new names.
            Assert.Null(sent["carCode"]);

            // Receiving maps back through the receive list only, so the unlisted field is dropped.
            Assert.Equal("{\"carCode\":\"粤B1\"}", package.DePackage("{\"plate\":\"粤B1\",\"other\":1}", tp));
        }

        [Fact]
        public void LoadXml_FromShippedFileOrDatabase_CreatesConfiguredClass()
        {
            // Without the database switch, the configuration comes from the shipped file.
            LocalUpLoadExtendClass fromFile = LocalUpLoadExtendConfigXml.LoadXml();
            Assert.Equal("http://127.0.0.1:8700/LocalDataTrans/", fromFile.localUrl);
            Assert.True(fromFile.dicEnableFlag["Trigger"]);
            try
            {
                // The switch and the pi_client row are both restored in finally, so later tests
                // see the file-based settings and all flags enabled.
                ConfigInfo.LoadLocalUploadConfigFromDatabase = true;
                Api.Exec("update pi_client set Json='{\"BeforeIn\":1,\"Trigger\":0}', TimeOut=3000");
                LocalUpLoadExtendClass fromDatabase = LocalUpLoadExtendConfigXml.LoadXml();
                Assert.Equal("http://127.0.0.1:8700/LocalDataTrans/", fromDatabase.localUrl);
                // The timeout comes from the TimeOut column and the enable flags from the Json
                // column, so Trigger 0 turns that request off.
                Assert.Equal(3000, fromDatabase.timeOutSet);
                Assert.False(fromDatabase.dicEnableFlag["Trigger"]);
            }
            finally
            {
                ConfigInfo.LoadLocalUploadConfigFromDatabase = false;
                Api.Exec("update pi_client set Json='{\"BeforeIn\":1,\"AfterIn\":1,\"BeforeOut\":1,\"AfterOut\":1,\"Trigger\":1}', TimeOut=5000");
            }
        }

        [Fact]
        public void ProcessLocalParkingData_AnswersBeforeAndPostsAfterUnlessSwitchedOff()
        {
            string carCode = Api.NewPlate();
            // Before requests are answered directly, with the request name echoed back.
            LocalInOrOutResponse before = InterfaceConfigInfo.localUpLoadExtend.ProcessLocalParkingData(new LocalInOrOutRequest { requestName = "BeforeOut", outChannelId = "2", carCode = carCode });
            Assert.Equal("收到/BeforeOut", before.resMsg);

            InterfaceConfigInfo.localUpLoadExtend.ProcessLocalParkingData(new LocalInOrOutRequest { requestName = "Trigger", inChannelId = "1", carCode = carCode });
            // The test waits for the Trigger post to reach the platform instead of reading at
            // once.
            Assert.NotNull(Platform.WaitFor("/Trigger", item => (string)item["carCode"] == carCode));

            // An extension built with AfterIn set to 0 must not forward AfterIn requests.
            LocalUpLoadExtendClass switchedOff = new LocalUpLoadExtendClass(new LocalUpLoadExtendConfigXml { LocalUrl = "http://127.0.0.1:8700/LocalDataTrans/", TimeOutSet = 5000, EnableFlag = "{\"AfterIn\":0}" });
            switchedOff.ProcessLocalParkingData(new LocalInOrOutRequest { requestName = "AfterIn", inChannelId = "1", carCode = carCode });
            // The pause gives any forwarding time to reach the platform before the test asserts
            // that none arrived.
            Thread.Sleep(2000);
            Assert.Empty(Platform.Received("/AfterIn", item => (string)item["carCode"] == carCode));
        }
    }
}

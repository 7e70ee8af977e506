using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using ACS_Parking.Commons;
using ACS_Parking.DBUtility;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RFInterfaceLib.Tests
{
    /// <summary>
    /// 以配置文件方式启动接口，并启动测试用的平台监听；上传定时器推迟到测试自己安排
    /// </summary>
    public class ServerFixture : IDisposable
    {
        /// <summary>
        /// The order matters: the platform must be listening before the services start and might
        /// post to it. The interval is set before Start so startup does not begin with frequent
        /// uploads.
        /// </summary>
        public ServerFixture()
        {
            //程序目录应以分隔符结尾（程序拼接文件名），Mono 下 xunit 的测试域没有
            AppDomainSetup setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            // Leaves exactly one trailing slash, so both "/app/bin" and "/app/bin/" become
            // "/app/bin/".
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
            InterfaceConfigInfo.uploadInterval = TimeSpan.FromDays(1).TotalMilliseconds;
            Platform.Start();
            Assert.True(InterfaceConfigInfo.Start());
        }

        public void Dispose()
        {
            // Closing the listener makes the blocking GetContext in Listen throw, which ends the
            // background thread.
            Platform.Stop();
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// 测试用的平台：记录收到的请求，回复 resCode 0 与收到的路径
    /// </summary>
    public static class Platform
    {
        /// <summary>
        /// Replaced on every Start, and Stop closes the instance that was started last.
        /// </summary>
        private static HttpListener listener;
        /// <summary>
        /// Every request ever received, as path and parsed body, in arrival order. The list is
        /// guarded by locking itself.
        /// </summary>
        private static readonly List<KeyValuePair<string, JObject>> received = new List<KeyValuePair<string, JObject>>();

        public static void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8800/");
            listener.Start();
            // The thread gets the listener as its state, so it keeps serving the instance it was
            // started with. As a background thread, it does not keep the test process alive.
            new Thread(Listen) { IsBackground = true }.Start(listener);
        }

        public static void Stop()
        {
            listener.Close();
        }

        private static void Listen(object state)
        {
            HttpListener current = (HttpListener)state;
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = current.GetContext();
                }
                catch (Exception)
                {
                    // Reached when the listener is closed, which ends the loop.
                    return;
                }
                string path = context.Request.Url.AbsolutePath;
                lock (received)
                {
                    // The body is read as UTF-8, parsed and recorded before the reply is written,
                    // so by the time a sender has its answer the request is already visible to
                    // Received.
                    received.Add(new KeyValuePair<string, JObject>(path, JObject.Parse(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd())));
                }
                // For path /ChargeRecords the reply is {"resCode":0,"resMsg":"收到/ChargeRecords"}.
                byte[] answer = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { resCode = 0, resMsg = "收到" + path }));
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// 收到的某路径下符合条件的请求，依收到先后
        /// </summary>
        public static List<JObject> Received(string path, Func<JObject, bool> match)
        {
            lock (received)
            {
                // Copies the matches into a new list inside the lock, so callers can enumerate it
                // while the listener keeps adding.
                return received.Where(item => item.Key == path && match(item.Value)).Select(item => item.Value).ToList();
            }
        }

        /// <summary>
        /// Polls every 50 ms until a match arrives or timeOut milliseconds pass. Returns the
        /// earliest matching request, or null on timeout, which is why callers assert NotNull.
        /// </summary>
        public static JObject WaitFor(string path, Func<JObject, bool> match, int timeOut = 5000)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(timeOut); DateTime.Now < end; Thread.Sleep(50))
            {
                JObject found = Received(path, match).FirstOrDefault();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public static class Api
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// 通过 HTTP 调用本机的服务
        /// </summary>
        public static JObject Call(string service, object request)
        {
            return JObject.Parse(Post("http://127.0.0.1:8700/" + service + "/", JsonConvert.SerializeObject(request)));
        }

        public static string Post(string url, string body)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                // WebClient's UploadString sends a POST by default and throws WebException on an
                // error HTTP status.
                return client.UploadString(url, body);
            }
        }

        public static string Time(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public static string NewPlate()
        {
            // Random is not thread-safe, so draws are serialized.
            lock (random)
            {
                // Five digits from 10000 to 99998, since the upper bound is exclusive. Draws can
                // repeat, so a plate is only likely to be unique.
                return "粤A" + random.Next(10000, 99999);
            }
        }

        /// <summary>
        /// 通过发卡服务让一辆车在若干分钟前从入口通道入场
        /// </summary>
        public static string Park(int minutesAgo, string carCode = null)
        {
            carCode = carCode ?? NewPlate();
            // The entry time is minutesAgo before now, on channel 1 with charge rule 1.
            JObject response = Call("AddCardInRecord", new { carCode, inTime = Time(DateTime.Now.AddMinutes(-minutesAgo)), channelID = 1, chargeRuleID = 1, stationNo = "T001" });
            Assert.Equal(0, (int)response["resCode"]);
            return carCode;
        }

        /// <summary>
        /// 以数据库配置启动接口（可先加入测试用的接口行，名称以 Test 开头），结束后删除这些行并恢复配置文件方式
        /// </summary>
        public static void StartFromDatabase(Action addRows, Action test)
        {
            // Set before addRows so the finally block restores it even if adding rows or starting
            // fails.
            ConfigInfo.LoadInterfaceConfigFromDatabase = true;
            try
            {
                addRows();
                Assert.True(InterfaceConfigInfo.Start());
                test();
            }
            finally
            {
                ConfigInfo.LoadInterfaceConfigFromDatabase = false;
                // Only rows named Test% are removed, so addRows must use such names. Other edits,
                // such as an Enable change, are for the test itself to undo.
                Exec("delete from pi_interface where InterfaceName like 'Test%'");
                Assert.True(InterfaceConfigInfo.Start());
            }
        }

        /// <summary>
        /// 测试用接口行：本机的登录服务（serverPackage）和指向它的同名客户端（clientPackage）
        /// </summary>
        public static void AddLoginLoopback(string name, int serverPackage, int clientPackage)
        {
            // Two rows share the name. Type 1 hosts LoginService at /name/ on port 8700, and Type
            // 0 is a client whose ClassName is the name itself, aimed at that same URL.
            const string sql = "insert into pi_interface (InterfaceName, AssemblyName, ClassName, ServiceIp, URL, Method, ContentType, TimeOut, PackageID, IsTrans, Type, Enable)"
                + " values (@p0, 'RFInterfaceLib.dll', @p1, 'http://127.0.0.1:8700', @p2, 'POST', 'application/json', 10000, @p3, 0, @p4, 1)";
            Exec(sql, name, "RFInterfaceLib.Services.LoginService", "/" + name + "/", serverPackage, 1);
            Exec(sql, name, name, "/" + name + "/", clientPackage, 0);
        }

        public static int Exec(string sql, params object[] values)
        {
            return DbHelperMySQL.ExecuteSql(sql, Parameters(values));
        }

        public static DataRowCollection Rows(string sql, params object[] values)
        {
            return DbHelperMySQL.Query(sql, Parameters(values)).Tables[0].Rows;
        }

        private static MySqlParameter[] Parameters(object[] values)
        {
            // Position becomes the name: the values ("a", 5) turn into @p0 = "a" and @p1 = 5,
            // matching the @pN placeholders in the SQL.
            return values.Select((value, i) => new MySqlParameter("@p" + i, value)).ToArray();
        }
    }
}

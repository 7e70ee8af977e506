/*
 * Holds the interface configuration types, which are read through XmlSerializer or a database
 * loader, and the static InterfaceConfigInfo, which starts the interface from them. Start loads an
 * XmlConfig and builds each package and server-side service by reflection from an assembly and
 * type name. It indexes the services by URL path, swaps them into the shared static fields and
 * opens an HttpListener on every service URL. OnContext serves each request by looking up its path
 * in that index and passing the body to the service's ProcessPost. A non-repeating timer runs the
 * upload clients and a once-a-day reconciliation. It rearms itself after each run, so runs never
 * overlap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Reflection;
using System.CodeDom;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using Util;
using System.Threading;
using RFInterfaceModel;
using Timer = System.Timers.Timer;
using ACS_SocketLib.Socket.Server;
using System.Net.Sockets;
using ACS_Parking.Commons;

using RFInterfaceModel.Request;
using RFInterfaceModel.Response;
using Newtonsoft.Json;
using RFInterfaceModel.Core;
using RFInterfaceLib.Services;
using RFInterfaceLib.LocalExtend;
using RFInterfaceLib.Client;

namespace RFInterfaceLib
{
    /// <summary>
    /// xml配置文件
    /// </summary>
    public class XmlConfig
    {
        /// <summary>
        ///  启动的客户端配置项
        /// </summary>
        public System.Collections.Generic.List<TransProp> lstTransPropClient { get; set; }
        /// <summary>
        ///  启动的服务端配置项
        /// </summary>
        public System.Collections.Generic.List<TransProp> lstTransPropServer { get; set; }
        /// <summary>
        /// 包配置项
        /// </summary>
        public System.Collections.Generic.List<PackageConfig> lstPackageConfig { get; set; }
    }


    /// <summary>
    /// 数据配置
    /// </summary>
    public class DataConfig
    {
        /// <summary>
        /// 说明
        /// </summary>
        private string explain;
        /// <summary>
        /// 原始名称
        /// </summary>
        private string oldName;

        /// <summary>
        /// 新名称
        /// </summary>
        private string newName;

        /// <summary>
        /// 数据类型
        /// </summary>
        private string dataType;

        /// <summary>
        /// 数据模式
        /// </summary>
        private string dataMode;

        /// <summary>
        /// 默认值
        /// </summary>
        private string defaultValue;

        #region 属性
        /// <summary>
        /// 说明
        /// </summary>
        public string Explain
        {
            get
            {
                return this.explain;
            }
            set
            {
                this.explain = value;
            }
        }

        /// <summary>
        /// 原始名称
        /// </summary>
        public string OldName
        {
            get
            {
                return this.oldName;
            }
            set
            {
                this.oldName = value;
            }
        }

        /// <summary>
        /// 新名称
        /// </summary>
        public string NewName
        {
            get
            {
                return this.newName;
            }
            set
            {
                this.newName = value;
            }
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public string DataType
        {
            get
            {
                return this.dataType;
            }
            set
            {
                this.dataType = value;
            }
        }

        /// <summary>
        /// 数据模式
        /// </summary>
        public string DataMode
        {
            get
            {
                return this.dataMode;
            }
            set
            {
                this.dataMode = value;
            }
        }

        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
            set
            {
                this.defaultValue = value;
            }
        }
        /// <summary>
        /// XmlSerializer calls ShouldSerialize methods by name, so a DefaultValue, DataMode or
        /// Explain that is null or whitespace is left out of the written XML.
        /// </summary>
        public bool ShouldSerializeDefaultValue()
        {
            return !string.IsNullOrWhiteSpace(DefaultValue);
        }
        public bool ShouldSerializeDataMode()
        {
            return !string.IsNullOrWhiteSpace(DataMode);
        }

        public bool ShouldSerializeExplain()
        {
            return !string.IsNullOrWhiteSpace(Explain);
        }
        #endregion
    }


    /// <summary>
    /// 包配置
    /// </summary>
    public class PackageConfig
    {
        /// <summary>
        /// 名称
        /// </summary>
        private string packageName;

        /// <summary>
        /// 编号
        /// </summary>
        private string id;

        /// <summary>
        /// 程序集名称
        /// </summary>
        private string assemblyName;

        /// <summary>
        /// 名称
        /// </summary>
        private string name;

        /// <summary>
        /// 密钥
        /// </summary>
        private string key;

        /// <summary>
        /// 包名
        /// </summary>
        public string PackageName
        {
            get
            {
                return this.packageName;
            }
            set
            {
                this.packageName = value;
            }
        }

        /// <summary>
        /// 编号
        /// </summary>
        public string ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// 程序集名称
        /// </summary>
        public string AssemblyName
        {
            get
            {
                return this.assemblyName;
            }
            set
            {
                this.assemblyName = value;
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// 密钥
        /// </summary>
        public string Key
        {
            get
            {
                return this.key;
            }
            set
            {
                this.key = value;
            }
        }
    }

    /// <summary>
    /// 传输配置（一个服务端或客户端接口）
    /// </summary>
    public class TransProp
    {
        /// <summary>
        /// 名称：服务端为类名（含命名空间），客户端为接口名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 程序集名称
        /// </summary>
        public string AssemblyName { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// POST 或 GET
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// 返回数据的类型
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// 请求头，形如 name:value，多个以分号分隔
        /// </summary>
        public string Headers { get; set; }

        /// <summary>
        /// 超时时间（毫秒）
        /// </summary>
        public string TimeOut { get; set; }

        /// <summary>
        /// 包编号
        /// </summary>
        public string PackageID { get; set; }

        /// <summary>
        /// "true"：按字段配置转换
        /// </summary>
        public string IsTrans { get; set; }

        /// <summary>
        /// 发送的字段配置
        /// </summary>
        public List<DataConfig> lstDataConfigSend { get; set; }

        /// <summary>
        /// 接收的字段配置
        /// </summary>
        public List<DataConfig> lstDataConfigReceive { get; set; }
    }

    /// <summary>
    /// 接口配置信息：读取配置，创建包和服务并监听，定时运行上传客户端
    /// </summary>
    public static class InterfaceConfigInfo
    {
        /// <summary>
        /// 包（包编号 -> 包）
        /// </summary>
        public static Dictionary<string, IPackage> dicPackage = new Dictionary<string, IPackage>();

        /// <summary>
        /// 当前配置
        /// </summary>
        public static XmlConfig xmlConfig = new XmlConfig();

        /// <summary>
        /// 本地接口扩展
        /// </summary>
        public static LocalUpLoadExtendClass localUpLoadExtend;

        /// <summary>
        /// 上传客户端的运行间隔（毫秒）
        /// </summary>
        public static double uploadInterval = 10000;

        private static Dictionary<string, KeyValuePair<TransProp, IWebService>> dicService = new Dictionary<string, KeyValuePair<TransProp, IWebService>>();

        /// <summary>
        /// Replaced on every Start; closing the old listener makes its pending callback return
        /// quietly.
        /// </summary>
        private static HttpListener listener;

        /// <summary>
        /// Created on the first Start and reused after that.
        /// </summary>
        private static Timer uploadTimer;

        /// <summary>
        /// Date of the last reconciliation run; because it starts at MinValue, the first timer tick
        /// sends yesterday's records.
        /// </summary>
        private static DateTime reconciliationDate = DateTime.MinValue;

        #region 获取客户端配置
        /// <summary>
        /// Returns null when no client list is loaded or no entry has that Name; otherwise it
        /// returns the first match.
        /// </summary>
        public static TransProp GetTransPropClientByName(string name)
        {
            return xmlConfig.lstTransPropClient == null ? null : xmlConfig.lstTransPropClient.Find(item => item.Name == name);
        }
        #endregion

        #region 启动
        /// <summary>
        /// 读取配置（文件或数据库），创建包和服务，开始监听与定时上传
        /// </summary>
        public static bool Start()
        {
            try
            {
                XmlConfig config = ConfigInfo.LoadInterfaceConfigFromDatabase ? DBConfigLoader.LoadDatabaseInterConfig() : new XmlSerializerWrapper<XmlConfig>().Entity;
                if (config == null)
                {
                    LogFile.WriteErrorLogMessage("加载接口配置失败");
                    return false;
                }
                // Packages and services are built into new local dictionaries and assigned to the
                // static fields only after all of them succeed. An exception while building leaves
                // the previous configuration in place, and Start returns false.
                Dictionary<string, IPackage> packages = new Dictionary<string, IPackage>();
                foreach (PackageConfig packageConfig in config.lstPackageConfig)
                {
                    // A repeated package ID overwrites the earlier package. Each package type
                    // needs a constructor that takes its Key string.
                    packages[packageConfig.ID] = (IPackage)CreateInstance(packageConfig.AssemblyName, packageConfig.Name, packageConfig.Key);
                }
                Dictionary<string, KeyValuePair<TransProp, IWebService>> services = new Dictionary<string, KeyValuePair<TransProp, IWebService>>();
                foreach (TransProp tp in config.lstTransPropServer)
                {
                    // A PackageID missing from the package list throws KeyNotFoundException and
                    // ends Start. Each service type needs a constructor taking (TransProp,
                    // IPackage).
                    IWebService service = (IWebService)CreateInstance(tp.AssemblyName, tp.Name, tp, packages[tp.PackageID]);
                    services[new Uri(service.GetUrl()).AbsolutePath.TrimEnd('/')] = new KeyValuePair<TransProp, IWebService>(tp, service);
                }
                dicPackage = packages;
                xmlConfig = config;
                dicService = services;
                localUpLoadExtend = LocalUpLoadExtendConfigXml.LoadXml();

                if (listener != null)
                {
                    listener.Close();
                }
                listener = new HttpListener();
                foreach (KeyValuePair<TransProp, IWebService> item in services.Values)
                {
                    // HttpListener needs every prefix to end in "/", so any trailing slash is
                    // trimmed and exactly one is added back.
                    listener.Prefixes.Add(item.Value.GetUrl().TrimEnd('/') + "/");
                }
                listener.Start();
                // Only one context is awaited here; OnContext asks for the next one.
                listener.BeginGetContext(OnContext, listener);

                if (uploadTimer == null)
                {
                    // With AutoReset false the timer fires once per start, and OnUploadTimer
                    // restarts it, so a slow upload delays the next run instead of overlapping it.
                    uploadTimer = new Timer { AutoReset = false };
                    uploadTimer.Elapsed += OnUploadTimer;
                }
                // The interval is set again on every Start, so a changed uploadInterval takes
                // effect on reload.
                uploadTimer.Interval = uploadInterval;
                uploadTimer.Start();
                LogFile.WriteLogMessage("接口启动成功，服务数：" + services.Count);
                return true;
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("接口启动异常" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Loads the assembly file from the application's base directory and creates the named type
        /// through the constructor that matches args. GetType with true throws when the type is
        /// missing instead of returning null.
        /// </summary>
        private static object CreateInstance(string assemblyName, string name, params object[] args)
        {
            Assembly assembly = Assembly.LoadFrom(AppDomain.CurrentDomain.BaseDirectory + assemblyName);
            return Activator.CreateInstance(assembly.GetType(name, true), args);
        }
        #endregion

        #region 监听
        private static void OnContext(IAsyncResult ar)
        {
            HttpListener current = (HttpListener)ar.AsyncState;
            HttpListenerContext context;
            try
            {
                // EndGetContext throws once this listener has been closed, as Start does on
                // reload; the method then returns without touching any response.
                context = current.EndGetContext(ar);
                // The next context is requested before this one is handled, so other requests are
                // accepted while this one is being processed.
                current.BeginGetContext(OnContext, current);
            }
            catch (Exception)
            {
                //监听已关闭
                return;
            }
            try
            {
                KeyValuePair<TransProp, IWebService> item;
                if (dicService.TryGetValue(context.Request.Url.AbsolutePath.TrimEnd('/'), out item))
                {
                    string request;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        request = reader.ReadToEnd();
                    }
                    // A null reply from ProcessPost is sent as an empty body, and the reply is
                    // encoded in UTF-8, the same encoding used to read the request.
                    byte[] response = Encoding.UTF8.GetBytes(item.Value.ProcessPost(request) ?? "");
                    context.Response.ContentType = item.Key.ContentType;
                    context.Response.OutputStream.Write(response, 0, response.Length);
                }
                else
                {
                    // A path with no configured service gets a 404 with an empty body.
                    context.Response.StatusCode = 404;
                }
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("处理http请求异常" + ex.ToString());
            }
            finally
            {
                // Once a context has been obtained, its response is closed on every path, which
                // sends it to the client.
                context.Response.Close();
            }
        }
        #endregion

        #region 定时上传
        private static void OnUploadTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                ChargeRecordsClient.UploadChargeRecord();
                BerthNumberClient.UpLoadBerthNumber();
                ReSendClient.UpLoadReSendData();
                // Checked on every tick, so reconciliation runs on the first tick of each new day
                // for the previous day; for example, a first tick at 00:00:05 sends the whole day
                // before.
                if (reconciliationDate != DateTime.Today)
                {
                    reconciliationDate = DateTime.Today;
                    ReconciliationClient.SendOneDayChargeRecordsInfo(DateTime.Today.AddDays(-1));
                }
            }
            finally
            {
                // The timer is rearmed even when an upload throws, so one failure does not stop
                // later runs.
                uploadTimer.Start();
            }
        }
        #endregion
    }
}

// Stand-in for the host program's common services (ACS_Parking.Commons): settings, logs, caches, plate search.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Text;
using ACS_Parking.DBUtility;
using MySqlConnector;

namespace ACS_Parking.Commons
{
    /// <summary>
    /// ConfigInfo reads appSettings once, on first use, from the config file that sits beside this
    /// assembly. A missing key gives an empty string, and each flag is true only when its value is
    /// exactly "true". LogFileCode appends timestamped lines under a lock to one file per day and
    /// name in a Log folder next to the program. TableDataCache runs a fresh query on every read.
    /// The plate search matches the given text anywhere in CarCode.
    /// </summary>
    public enum EnumActionType
    {
        入场,
        Edit,
    }

    /// <summary>
    /// 公共参数
    /// </summary>
    public class PublicParam
    {
        public string xb_car_park_id { get; set; }
        public string aliyun_accessKeyId { get; set; }
        public string aliyun_accessKeySecret { get; set; }
        public string aliyun_endPoint { get; set; }
        public string aliyun_bucketName { get; set; }
        public string aliyun_parkingEntranceDir { get; set; }
        public string aliyun_parkingDepartureDir { get; set; }
    }

    /// <summary>
    /// 程序配置（读取 ACS_Parking.dll.config）
    /// </summary>
    public static class ConfigInfo
    {
        static readonly KeyValueConfigurationCollection settings
            = ConfigurationManager.OpenExeConfiguration(typeof(ConfigInfo).Assembly.Location).AppSettings.Settings;

        public static string GetSetting(string key)
        {
            KeyValueConfigurationElement item = settings[key];
            return item == null ? "" : item.Value;
        }

        public static bool IsDefultInvoice = GetSetting("IsDefultInvoice") == "true";

        /// <summary>
        /// 接口监听配置从数据库加载
        /// </summary>
        public static bool LoadInterfaceConfigFromDatabase = GetSetting("LoadInterfaceConfigFromDatabase") == "true";

        /// <summary>
        /// 本地转发配置从数据库加载
        /// </summary>
        public static bool LoadLocalUploadConfigFromDatabase = GetSetting("LoadLocalUploadConfigFromDatabase") == "true";

        public static PublicParam publicParam = new PublicParam
        {
            xb_car_park_id = GetSetting("xb_car_park_id"),
            aliyun_accessKeyId = GetSetting("aliyun_accessKeyId"),
            aliyun_accessKeySecret = GetSetting("aliyun_accessKeySecret"),
            aliyun_endPoint = GetSetting("aliyun_endPoint"),
            aliyun_bucketName = GetSetting("aliyun_bucketName"),
            aliyun_parkingEntranceDir = GetSetting("aliyun_parkingEntranceDir"),
            aliyun_parkingDepartureDir = GetSetting("aliyun_parkingDepartureDir"),
        };

        public static string GetGUID()
        {
            return Guid.NewGuid().ToString("N");
        }
    }

    /// <summary>
    /// 宿主日志：数据包日志与用户操作日志
    /// </summary>
    public static class LogFileCode
    {
        static readonly object locker = new object();

        static void Write(string name, string message)
        {
            lock (locker)
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + "_" + name + ".log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine, Encoding.UTF8);
            }
        }

        public static void WritePackageLogMessage(string message)
        {
            Write("package", message);
        }

        public static void Write_UserActionLogs(int userID, string message, EnumActionType actionType, int deviceID)
        {
            Write("action", userID + " " + actionType + " " + deviceID + " " + message);
        }
    }

    public static class TableDataCache
    {
        /// <summary>
        /// 全部收费规则
        /// </summary>
        public static List<Model.tc_chargerule> AllChargeruleList
        {
            get { return new BLL.tc_chargerule().GetModelList(""); }
        }
    }

    public static class QueryCarCodeClass
    {
        /// <summary>
        /// 车牌包含所给文字的在场车辆（列 CarCode, Crdtm）
        /// </summary>
        public static DataSet Get_CarCode_DataSetSplit(string carCode)
        {
            return DbHelperMySQL.Query("select CarCode, Crdtm from tc_usercrdtm_in where CarCode like @carCode order by Crdtm desc",
                new MySqlParameter("@carCode", "%" + carCode + "%"));
        }
    }
}

// 仅被引用的命名空间
namespace ACS_Parking.Commons.Fun { internal class NamespaceMarker { } }
namespace ACS_Parking.Commons.CommonInterface { internal class NamespaceMarker { } }
namespace ACS_Parking.Commons.DataCommand { internal class NamespaceMarker { } }
namespace ACS_Parking.Commons.Print { internal class NamespaceMarker { } }
namespace ACS_Parking.Commons.VideoRecognition { internal class NamespaceMarker { } }
namespace ACS_Parking.Commons.CommonData { internal class NamespaceMarker { } }
namespace ACS_Parking.BLL.Business { internal class NamespaceMarker { } }
namespace ACS_SocketLib.Entity { internal class NamespaceMarker { } }
namespace ACS_SocketLib.Socket.Server { internal class NamespaceMarker { } }

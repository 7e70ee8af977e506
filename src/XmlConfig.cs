using System.Collections.Generic;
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
}

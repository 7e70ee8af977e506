/*
 * Describes the settings of a pluggable upload extension and builds that extension at startup.
 * LoadXml reads the settings either from the database or from the XML-serialized form of this
 * class. It then loads the named assembly from the application base directory, resolves the type
 * by its full name and constructs it with the settings object as the only constructor argument.
 * Every failure is logged, and the default extension is returned instead of an exception.
 */
using System;
using System.Xml.Serialization;
using Util;
using System.Reflection;
using ACS_Parking.Commons;

namespace RFInterfaceLib.LocalExtend
{
    /// <summary>
    /// 本地接口扩展业务配置文件
    /// LocalClientNet.config
    /// </summary>
    public class LocalUpLoadExtendConfigXml
	{
        /// <summary>
        /// LocalClientD3IGFVBGateNet
        /// </summary>
        public string ClientName { get; set; }//命名空间
        /// <summary>
        /// LocalClient11.dll
        /// </summary>
        public string AssemblyName { get; set; }//dll名称
        /// <summary>
        /// LocalClientD3IGFVBGateNet.LocalUpLoadExtendClientNet
        /// </summary>
        public string Name { get; set; }//name+完整命名空间
        /// <summary>
        /// 目标IP和端口
        /// </summary>
        public string LocalUrl { get; set; }//LocalUrl

        /// <summary>
        /// 超时时间
        /// </summary>
        public int TimeOutSet { get; set; }//超时时间

        /// <summary>
        /// 1：启多个线程
        /// 0：启一个线程
        /// </summary>
        public string EnableFlag { get; set; }//1：启多个线程 0：启一个

        /// <summary>
        /// 加载该路径下的本地扩展对象
        /// 将xml中的对象数据经过反序列化生成对应的对象
        /// </summary>
        /// <returns></returns>
        public static LocalUpLoadExtendClass LoadXml()
        {
            // This default is returned whenever any later step fails, so callers always get a
            // non-null extension.
            LocalUpLoadExtendClass localExtend = new LocalUpLoadExtendClass(null);
            try
            {
                LocalUpLoadExtendConfigXml classConfig;
                // The ConfigInfo flag picks the source, and both sources yield this same settings
                // type.
                if (ConfigInfo.LoadLocalUploadConfigFromDatabase)
                {
                    classConfig = DBConfigLoader.LoadDatabaseUploadClientConfig();
                }
                else
                {
                    classConfig = new XmlSerializerWrapper<LocalUpLoadExtendConfigXml>().Entity;
                }
                // An empty AssemblyName means no extension is configured, so the default is kept
                // and nothing is logged.
                if (classConfig != null && !string.IsNullOrEmpty(classConfig.AssemblyName))
                {
                    // AssemblyName is a file name relative to the application base directory; a
                    // missing file throws and is handled by the catch below.
                    Assembly assemblyTemp
                        = System.Reflection.Assembly.LoadFrom(
                            AppDomain.CurrentDomain.BaseDirectory + classConfig.AssemblyName);

                    if (assemblyTemp != null)
                    {
                        // Name must be the namespace-qualified type name, for example
                        // Namespace.ClassName; GetType returns null rather than throwing when the
                        // type is absent.
                        Type tempType = assemblyTemp.GetType(classConfig.Name);
                        if (tempType != null)
                        {
                            // The type needs a public constructor that takes this settings class;
                            // the as cast yields null if the type does not derive from
                            // LocalUpLoadExtendClass.
                            LocalUpLoadExtendClass created = Activator.CreateInstance(tempType, classConfig) as LocalUpLoadExtendClass;
                            if (created != null)
                            {
                                localExtend = created;
                                LogFile.WriteLogMessage("创建本地接口扩展：" + classConfig.Name + "成功");
                            }
                            else
                            {
                                LogFile.WriteLogMessage("创建本地接口扩展：" + classConfig.Name + "失败");
                            }
                        }
                        else
                        {
                            LogFile.WriteLogMessage("创建本地接口扩展：" + classConfig.Name + "失败,未找到对应Name");
                        }
                    }
                    else
                    {
                        LogFile.WriteLogMessage("反射：" + classConfig.AssemblyName + "失败");
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("加载文件LocalUpLoadExtendConfigXml异常" + ex.ToString());
            }
            return localExtend;
        }
    }
}

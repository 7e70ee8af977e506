/*
 * Builds the in-memory interface configuration from database rows, the same shapes used for
 * XML-based configuration. LoadDatabaseInterConfig reads every package and every enabled
 * interface. Interfaces of Type 0 go into the client list and Type 1 into the server list, and
 * each interface's parameters are split into receive and send lists.
 * LoadDatabaseUploadClientConfig turns the first client row into the local upload settings. Both
 * loaders log any exception and return null, so callers must handle a missing configuration.
 */
using System;
using System.Collections.Generic;
using Util;
using ACS_Parking.Model;
using RFInterfaceLib.LocalExtend;

namespace RFInterfaceLib
{
    public class DBConfigLoader
    {

        #region 从数据库加载访问过来的配置信息

        /// <summary>
        /// Copies the parameter's fields one to one; the two directions are told apart only by
        /// which list the caller adds the result to.
        /// </summary>
        private static DataConfig DbConvertToXmlParameter(pi_parameter mdParam)
        {
            DataConfig result = new DataConfig()
            {
                DataMode = mdParam.DataMode,
                DataType = mdParam.DataType,
                DefaultValue = mdParam.DefaultValue,
                Explain = mdParam.Explain,
                NewName = mdParam.NewName,
                OldName = mdParam.OldName,
            };
            return result;
        }

        private static TransProp DbConvertToXmlInterface(pi_interface mdInter)
        {
            TransProp result = new TransProp();
            result.AssemblyName = mdInter.AssemblyName;
            result.ContentType = mdInter.ContentType;
            result.Headers = mdInter.Headers;
            result.Description = mdInter.InterfaceName;
            // The flag is stored as the string "true" or "false", because IPackage.GetJsonStr
            // compares IsTrans against the literal "true".
            result.IsTrans = mdInter.IsTrans ? "true" : "false";
            result.lstDataConfigReceive = new List<DataConfig>();
            #region DataConfigReceive
            // Parameters of Type 1 describe received data.
            List<pi_parameter> mdReceiveParam = mdInter.Parameters.FindAll(item => item.Type == 1);
            foreach (pi_parameter mdParam in mdReceiveParam)
            {
                result.lstDataConfigReceive.Add(DbConvertToXmlParameter(mdParam));
            }
            #endregion
            result.lstDataConfigSend = new List<DataConfig>();
            #region DataConfigSend
            // Every other Type value counts as send data, so each parameter lands in exactly one
            // of the two lists.
            List<pi_parameter> mdSendParam = mdInter.Parameters.FindAll(item => item.Type != 1);
            foreach (pi_parameter mdParam in mdSendParam)
            {
                result.lstDataConfigSend.Add(DbConvertToXmlParameter(mdParam));
            }
            #endregion
            result.Method = mdInter.Method;
            // Name takes the class name and Description takes the interface name.
            result.Name = mdInter.ClassName;
            result.PackageID = mdInter.PackageID.ToString();
            result.TimeOut = mdInter.TimeOut.ToString();
            // The two parts are concatenated with no separator inserted, so ServiceIp and URL must
            // already join correctly.
            result.url = mdInter.ServiceIp + mdInter.URL;
            return result;
        }

        private static PackageConfig DbConvertToXmlPackage(pi_package mdPackage)
        {
            PackageConfig result = new PackageConfig()
            {
                AssemblyName = mdPackage.AssemblyName,
                ID = mdPackage.ID.ToString(),
                Key = mdPackage.Key,
                Name = mdPackage.ClassName,
                PackageName = mdPackage.PackageName,
            };
            return result;
        }

        private static LocalUpLoadExtendConfigXml DbConvertToXmlClient(pi_client mdClient)
        {
            LocalUpLoadExtendConfigXml result = new LocalUpLoadExtendConfigXml()
            {
                AssemblyName = mdClient.AssemblyName,
                ClientName = mdClient.ClientName,
                EnableFlag = mdClient.Json,
                LocalUrl = mdClient.ServiceIp + mdClient.URL,
                Name = mdClient.ClassName,
                TimeOutSet = mdClient.TimeOut == null ? 5000 : (int)mdClient.TimeOut,
            };
            return result;
        }

        /// <summary>
        /// 加载访问过来的配置信息
        /// </summary>
        /// <returns></returns>
        public static XmlConfig LoadDatabaseInterConfig()
        {
            XmlConfig result;
            try
            {
                result = new XmlConfig();
                result.lstPackageConfig = new List<PackageConfig>();
                List<pi_package> mdPackageList = new ACS_Parking.BLL.pi_package().GetModelList("");
                foreach (pi_package mdPackage in mdPackageList)
                {
                    result.lstPackageConfig.Add(DbConvertToXmlPackage(mdPackage));
                }
                result.lstTransPropClient = new List<TransProp>();
                // Both interface lists come from this single query. Rows whose Type is neither 0
                // nor 1 are loaded but end up in neither list.
                List<pi_interface> mdInterfaceList = new ACS_Parking.BLL.pi_interface().GetModelList(" Enable=1");
                foreach (pi_interface mdInter in mdInterfaceList.FindAll(item => item.Type == 0))
                {
                    result.lstTransPropClient.Add(DbConvertToXmlInterface(mdInter));
                }
                result.lstTransPropServer = new List<TransProp>();
                foreach (pi_interface mdInter in mdInterfaceList.FindAll(item => item.Type == 1))
                {
                    result.lstTransPropServer.Add(DbConvertToXmlInterface(mdInter));
                }
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("从数据库加载接口监听配置出现异常，ex：" + ex);
                // Any failure discards the partly filled lists and returns null rather than an
                // incomplete configuration.
                result = null;
            }
            return result;
        }

        /// <summary>
        /// 获取本地转发配置
        /// </summary>
        /// <returns></returns>
        public static LocalUpLoadExtendConfigXml LoadDatabaseUploadClientConfig()
        {
            try
            {
                List<pi_client> mdClientList = new ACS_Parking.BLL.pi_client().GetModelList("");
                // Only the first client row is used. An empty list throws here, is logged below,
                // and yields null.
                pi_client mdClient = mdClientList[0];
                LocalUpLoadExtendConfigXml result = DbConvertToXmlClient(mdClient);
                return result;
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("从数据库加载本地转发配置出现异常，ex：" + ex);
                return null;
            }
        }

        #endregion
    }
}

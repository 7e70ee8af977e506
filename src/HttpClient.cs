/*
 * Sends one outgoing request using the interface configuration found by name. It wraps the body
 * with the configured IPackage, sends it by POST or GET, and unwraps the reply with the same
 * package. Every failure path returns an empty string, which is why callers treat a non-empty
 * result as success.
 */
using System;
using ACS_Parking.BLL;
using ACS_Parking.Commons;
using ACS_Parking.Model;
using ACS_Parking.Commons.Fun;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RFInterfaceLib
{
    public class HttpClient
    {
        private IPackage package;

        /// <summary>
        /// 客户端发送数据
        /// </summary>
        /// <param name="requestName">接口名称</param>
        /// <param name="requestValue">请求数据</param>
        /// <returns>返回的http数据</returns>
        public static string HttpSend(string requestName, string requestValue)
        {
            string response = string.Empty;

            string package = string.Empty;
            try
            {
                TransProp tp = InterfaceConfigInfo.GetTransPropClientByName(requestName);
                if (tp != null)
                {
                    Util.LogFile.WriteLogMessage(requestName + "发送http请求:"+tp.url+ requestValue);
                    // The dicPackage lookup throws when PackageID has no entry. The catch below
                    // handles it and the method returns empty.
                    IPackage pac = InterfaceConfigInfo.dicPackage[tp.PackageID];
                    package = pac.GetPackage(requestValue, tp);
                    switch (tp.Method)
                    {
                        case "POST":
                            // The POST timeout is 10000 unless TimeOut is configured. A
                            // non-numeric TimeOut throws in int.Parse and ends in the catch.
                            int to = 10000;
                            string header = "";
                            if (!string.IsNullOrEmpty(tp.Headers))
                                header = tp.Headers;
                            if (!string.IsNullOrEmpty(tp.TimeOut))
                                to = int.Parse(tp.TimeOut);
                            response = Util.HttpPostInfo.Post(tp.url, package, to, header);
                            break;
                        case "GET":
                            // For GET, the package output is appended directly to the configured
                            // url.
                            response = Util.HttpPostInfo.Get(tp.url+package);
                            break;
                    }
                    // For a method other than POST or GET no request is made, and DePackage is
                    // still called on the empty response.
                    response = pac.DePackage(response, tp);
                    Util.LogFile.WriteLogMessage(requestName + "发送http请求返回数据:"+tp.url+ response);
                }
            }
            catch (Exception ex)
            {
                Util.LogFile.WriteErrorLogMessage(requestName + "发送http请求异常:" + ex.ToString());

            }
            return response;
        }
    }
}

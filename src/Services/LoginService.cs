/*
 * Checks an operator's account and password through pb_operator. On success it returns the
 * operator's id, name, role and a validity window. Codes: 0 logged in, 2 no matching operator, 1
 * exception. Unlike most of the other services, the exception code here is 1 rather than -1.
 */
using System;
using System.Web;

using ACS_Parking.Model;
using ACS_Parking.Commons;
using ACS_SocketLib;
using ACS_Parking.Commons.VideoRecognition;
using ACS_Parking.Commons.CommonData;
using ACS_Parking.Commons.Fun;
using ACS_Parking.Commons.Print;
using Newtonsoft.Json;
using Util;

namespace RFInterfaceLib.Services
{
    public class LoginService : RFInterfaceLib.Services.IWebService
    {
        public LoginService(TransProp transProp, IPackage package)
            : base(transProp, package)
        {
        }

        public override string GetUrl()
        {
            return base.GetUrl();
        }

        public override string ProcessPost(string request)
        {
            return base.ProcessPost(request);
        }

        public override string DoWork(string request)
        {
            string jsonResponse = "";
            int resCode = -1;
            string resMsg = "";
            RFInterfaceModel.Response.LoginResponse response = new RFInterfaceModel.Response.LoginResponse();
            try
            {
                RFInterfaceModel.Request.LoginRequest jsonRequest = JsonConvert.DeserializeObject<RFInterfaceModel.Request.LoginRequest>(request);
                string userAccount = jsonRequest.userAccount;
                string userPassword = jsonRequest.userPassword;
                // Only the account is logged; the password is never written out.
                LogFile.WriteLogMessage("账户登录服务,请求账户：" + userAccount);
                ACS_Parking.BLL.pb_operator operBll = new ACS_Parking.BLL.pb_operator();
                // A null result means no operator matched the account and password pair, which
                // gives code 2.
                ACS_Parking.Model.pb_operator operModel = operBll.GetModelByAccountAndPassword(userAccount, userPassword);
                if (operModel != null)
                {
                    //子系统登录不检查是否已有账户在线
                    resCode = 0;
                    resMsg = "登录成功";
                    response.userAccount = operModel.LoginAccounts;
                    response.userID = operModel.OperatorID.ToString();
                    response.userName = operModel.OperatorName;
                    response.userRoleID = operModel.RoleID.ToString();
                    // When CreateDate is null, beginTime keeps the value the response object
                    // started with. The next line needs that value to parse as a date, or the
                    // login ends with code 1.
                    response.beginTime = operModel.CreateDate != null ? operModel.CreateDate.Value.ToString("yyyy-MM-dd HH:mm:ss") : response.beginTime;
                    // endTime is beginTime plus 100 years, at the same time of day. A CreateDate
                    // at 08:00 on some day gives 08:00 on that day a century later.
                    response.endTime = System.DateTime.Parse(response.beginTime).AddYears(100).ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    resCode = 2;
                    resMsg = "登录失败";
                }
            }
            catch (Exception ex)
            {
                resCode = 1;
                resMsg = "账户登录服务失败";
                LogFile.WriteErrorLogMessage("账户登录服务,异常：" + ex.ToString());
            }
            try
            {
                response.resCode = resCode;
                response.resMsg = resMsg;
                jsonResponse = JsonConvert.SerializeObject(response);
                LogFile.WriteLogMessage("账户登录服务，返回：" + jsonResponse + ";msg:" + resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("账户登录服务，严重异常：" + ex.ToString());
            }
            return jsonResponse;
        }
    }
}

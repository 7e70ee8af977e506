/*
 * Returns all operator accounts to a terminal whose stationNo resolves to a positive device id.
 * Each operator row becomes an OperatorInfoClass whose validity runs from the creation date for
 * 100 years. The result is reported as 0 for success, 1 for an invalid station, 2 for no operators
 * and -1 for an exception. The response is serialized in a separate try block. GetUrl and
 * ProcessPost only defer to the base class.
 */
using System;
using System.Collections.Generic;
using ACS_Parking.BLL;
using RFInterfaceModel.Response;
using RFInterfaceModel.Request;
using Newtonsoft.Json;
using RFInterfaceModel;
using Util;
using ACS_Parking.Model;
using pb_operator = ACS_Parking.BLL.pb_operator;
using pb_station = ACS_Parking.BLL.pb_station;

namespace RFInterfaceLib.Services
{
    public class GetOperatorListService : IWebService
    {
        public GetOperatorListService(TransProp transProp, IPackage package)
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
            string result = "";
            int resCode = -1;
            string resMsg = "";
            GetOperatorListResponse response = new GetOperatorListResponse();
            try
            {
                LogFile.WriteLogMessage("获取操作员账户信息，请求：" + request);

                //业务
                //① 	解析请求的JSON串
                GetOperatorListRequest jsonRequest = JsonConvert.DeserializeObject<GetOperatorListRequest>(request);

                pb_operator bllOperator = new pb_operator();

                string deviceNo = jsonRequest.stationNo;
                pb_station bllStation = new pb_station();
                // A device id of zero or less marks the station number as invalid.
                if ((bllStation.Get_DeviceIDByStationNo(deviceNo)) > 0)
                {
                    //查询获取所有
                    List<ACS_Parking.Model.pb_operator> listOperator = bllOperator.GetModelList("");
                    //查询成功：
                    if (listOperator != null && listOperator.Count > 0)
                    {
                        List<OperatorInfoClass> listOp = new List<OperatorInfoClass>();

                        foreach (var item in listOperator)
                        {
                            OperatorInfoClass model = new OperatorInfoClass();
                            model.userAccount = item.LoginAccounts;
                            model.userID = item.OperatorID.ToString();
                            model.userName = item.OperatorName;
                            // The stored password value is copied into the response as it is.
                            model.userPassword = item.LoginPassword;
                            model.userRoleID = item.RoleID.ToString();
                            // A missing creation date falls back to the current time, so beginTime
                            // always has a value.
                            model.beginTime = item.CreateDate == null ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") : item.CreateDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
                            // endTime re-parses the formatted beginTime and adds 100 years, so
                            // both share the same second-level precision.
                            model.endTime = System.DateTime.Parse(model.beginTime).AddYears(100).ToString("yyyy-MM-dd HH:mm:ss");
                            listOp.Add(model);
                        }
                        resCode = 0;
                        resMsg = "成功";
                        response.operatorList = listOp;
                    }
                    else
                    {
                        resCode = 2;
                        resMsg = "未查询到数据";
                    }
                }
                else
                {
                    resCode = 1;
                    resMsg = "无效的终端号";
                }
            }
            catch (Exception ex)
            {
                resCode = -1;
                resMsg = "获取操作员账户信息失败";
                LogFile.WriteErrorLogMessage("获取操作员账户信息，返回异常：" + ex.ToString());
            }
            try
            {
                response.resCode = resCode;
                response.resMsg = resMsg;
                result = JsonConvert.SerializeObject(response);
                // Unlike the other services, only the code and message are logged, not the
                // response body.
                LogFile.WriteLogMessage("获取操作员账户信息，返回：" + resCode + ";msg:" + resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("获取操作员账户信息，严重异常：" + ex.ToString());
            }

            // This is "" if serialization failed.
            return result;
        }
    }
}

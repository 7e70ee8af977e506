/*
 * Maintains black and white list entries for a car code. DoWork deserializes the request,
 * validates it with CheckInput and loads the car's non-deleted entries. It then deletes, updates
 * or adds one entry. It always answers with a JSON resCode and resMsg: 0 for success, 1 for
 * invalid input, 2 for a failed database write and -1 for an exception. Only the first matching
 * entry is ever read or changed.
 */
using System;
using System.Collections.Generic;
using Util;
using ACS_Parking.Commons;
using ACS_Parking.BLL;
using System.Windows.Forms;
using RFInterfaceModel.Request;
using RFInterfaceModel.Response;
using Newtonsoft.Json;

namespace RFInterfaceLib.Services
{
    /// <summary>
    /// 黑白名单维护
    /// </summary>
    public class EditBlackOrWhiteCarService : IWebService
    {
        /// <summary>
        /// 构造 
        /// </summary>
        public EditBlackOrWhiteCarService(TransProp transProp, IPackage package)
            : base(transProp, package)
        {

        }

        public override string DoWork(string request)
        {
            string res = "";
            int resCode = -1;
            string resMsg = "";
            EditBlackOrWhiteCarResponse jsonResponse = new EditBlackOrWhiteCarResponse();

            try
            {
                LogFile.WriteLogMessage("编辑黑白名单，请求：" + request);
                // Malformed JSON throws here and ends as resCode -1.
                EditBlackOrWhiteCarRequest jsonRequest = JsonConvert.DeserializeObject<EditBlackOrWhiteCarRequest>(request);


                // Validation happens before the userID parse and the query, so rejected input
                // never reaches the database.
                string strCheckInputResult = CheckInput(jsonRequest);
                if (string.IsNullOrEmpty(strCheckInputResult))
                {
                    // An empty userID becomes 0; a non-numeric one throws and is answered with
                    // resCode -1 and an empty resMsg.
                    int intUserId = string.IsNullOrEmpty(jsonRequest.userID) ? 0 : int.Parse(jsonRequest.userID);
                    tc_usercarcodewhiteinfo BLL_tc_usercarcodewhiteinfo = new tc_usercarcodewhiteinfo();
                    // Single quotes are doubled before the car code is placed in the filter, for
                    // example O'K becomes O''K; only rows with isDelete 0 or null count as live.
                    List<ACS_Parking.Model.tc_usercarcodewhiteinfo> ModeList
                        = BLL_tc_usercarcodewhiteinfo.GetModelList(" CarCode='" + jsonRequest.carCode.Replace("'", "''") + "'  and (isDelete=0 or isDelete is null)");
                    // act 0 deletes; any other value, including a missing act, edits.
                    if (!string.IsNullOrEmpty(jsonRequest.act) && jsonRequest.act == "0")//删除
                    {
                        if (ModeList != null && ModeList.Count > 0)
                        {
                            // Deletes only the first live entry, passing true as the second
                            // argument; any other live duplicates remain.
                            if (BLL_tc_usercarcodewhiteinfo.Delete(ModeList[0].RecordID, true))
                            {
                                resCode = 0;
                                resMsg = "删除黑白名单成功：" + jsonRequest.carCode;
                            }
                            else
                            {
                                resCode = 2;
                                resMsg = "删除黑白名单失败：" + jsonRequest.carCode;
                            }
                        }
                        else
                        {
                            // Deleting a car that has no live entry still reports success.
                            resCode = 0;
                            resMsg = "删除黑白名单成功：" + jsonRequest.carCode;
                        }
                    }
                    else//编辑
                    {
                        // Empty times default to the fixed far-past and far-future values written
                        // here; because CheckInput requires both times for every type except 0,
                        // these defaults only apply to type 0.
                        DateTime dtStartTime = DateTime.Parse(string.IsNullOrEmpty(jsonRequest.beginTime) ? "2000-01-01 00:00:00" : jsonRequest.beginTime);
                        DateTime dtEndTime = DateTime.Parse(string.IsNullOrEmpty(jsonRequest.endTime) ? "2200-01-01 00:00:00" : jsonRequest.endTime);
                        //更新
                        if (ModeList != null && ModeList.Count > 0)
                        {
                            // An update overwrites the first live entry and sets UpdatePeople,
                            // leaving CreatePeople and CreateDate unchanged.
                            ModeList[0].CarCode = jsonRequest.carCode;
                            ModeList[0].StartTime = dtStartTime;
                            ModeList[0].EndTime = dtEndTime;
                            // type is stored as given; CheckInput has already limited it to the
                            // allowed set.
                            ModeList[0].Type = jsonRequest.type;
                            ModeList[0].UpdatePeople = intUserId;
                            ModeList[0].UpdateDate = DateTime.Now;
                            ModeList[0].EventTime = DateTime.Now;
                            ModeList[0].Remarks1 = jsonRequest.note;
                            // UseCount and Flag return to 0 on every edit, the same values a new
                            // entry gets.
                            ModeList[0].UseCount = 0;
                            ModeList[0].Flag = 0;
                            if (BLL_tc_usercarcodewhiteinfo.Update(ModeList[0]))
                            {
                                resCode = 0;
                                resMsg = "更新黑白名单成功：" + jsonRequest.carCode;
                            }
                            else
                            {
                                resCode = 2;
                                resMsg = "更新黑白名单失败：" + jsonRequest.carCode;
                            }
                        }
                        else//添加
                        {
                            ACS_Parking.Model.tc_usercarcodewhiteinfo model = new ACS_Parking.Model.tc_usercarcodewhiteinfo();

                            model.CarCode = jsonRequest.carCode;
                            model.StartTime = dtStartTime;
                            model.EndTime = dtEndTime;
                            model.Type = jsonRequest.type;
                            model.CreatePeople = intUserId;
                            model.CreateDate = DateTime.Now;
                            model.EventTime = DateTime.Now;
                            model.Remarks1 = jsonRequest.note;
                            model.UseCount = 0;
                            model.Flag = 0;

                            if (BLL_tc_usercarcodewhiteinfo.Add(model))
                            {
                                resCode = 0;
                                resMsg = "添加黑白名单成功：" + jsonRequest.carCode;
                            }
                            else
                            {
                                resCode = 2;
                                resMsg = "添加黑白名单失败：" + jsonRequest.carCode;
                            }
                        }
                    }

                }
                else
                {
                    resCode = 1;
                    resMsg = strCheckInputResult;
                }
            }
            catch (Exception ex)
            {
                // resMsg is not set here, so the response carries resCode -1 with whatever message
                // was set before the exception, usually an empty one.
                resCode = -1;
                LogFile.WriteErrorLogMessage("编辑黑白名单，返回异常：" + ex.ToString());
            }

            try
            {
                jsonResponse.resCode = resCode;
                jsonResponse.resMsg = resMsg;

                res = JsonConvert.SerializeObject(jsonResponse);
                LogFile.WriteLogMessage("编辑黑白名单，返回：" + res + ";msg:" + resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("编辑黑白名单，严重异常：" + ex.ToString());
            }

            return res;
        }


        /// <summary>
        /// 校验入参
        /// </summary>
        /// <param name="jsonRequest"></param>
        /// <returns></returns>
        private string CheckInput(EditBlackOrWhiteCarRequest jsonRequest)
        {
            try
            {
                // A null request throws here and is caught below, which gives the generic
                // check-failure message.
                if (string.IsNullOrEmpty(jsonRequest.carCode))
                {
                    return "车牌号不可为空";
                }
                //长租车类型
                if (jsonRequest.type != 0 && jsonRequest.type != 6 && jsonRequest.type != 7 && jsonRequest.type != 8 && jsonRequest.type != 9)
                {
                    return "入参:type错误";
                }
                // Only types 0, 6, 7, 8 and 9 pass the check above; every type except 0 must also
                // carry both times, with the end not earlier than the begin, and equal times are
                // allowed.
                if (jsonRequest.type != 0)
                {
                    if (string.IsNullOrEmpty(jsonRequest.beginTime))
                    {
                        return "开始时间不可为空";
                    }
                    if (string.IsNullOrEmpty(jsonRequest.endTime))
                    {
                        return "结束时间不可为空";
                    }
                    // Either time that fails to parse throws and is caught below as a check
                    // failure.
                    if (DateTime.Parse(jsonRequest.endTime) < DateTime.Parse(jsonRequest.beginTime))
                    {
                        return "结束时间不能小于开始时间";
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.WriteLogMessage("编辑黑白名单信息校验输入数据异常：" + ex.ToString());
                return "校验数据异常";
            }
            return "";
        }
    }
}

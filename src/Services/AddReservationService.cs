/*
 * Serves requests that add, update or cancel a car's reservation, and runs a background sweep for
 * reservations that expired unused. DoWork deserializes the JSON, validates it with CheckInput and
 * looks up the car's last reservation that is still valid at the current time. It then cancels
 * that reservation, updates it in place or inserts a new one. The answer is always a JSON
 * response: resCode 0 for success, 1 for invalid input or an exception, and 2 when the database
 * write reports failure. ListenOverDueReservationInfo clears expired reservations every five
 * minutes on its own thread.
 */
using System;
using System.Collections.Generic;
using ACS_Parking.BLL;
using ACS_Parking.Commons;
using Newtonsoft.Json;
using RFInterfaceModel.Request;
using RFInterfaceModel.Response;
using Util;
using System.Threading;

namespace RFInterfaceLib.Services
{
    /// <summary>
    /// 添加修改预约车辆信息（预约车无需取卡、无需收费直接出场）
    /// </summary>
    public class AddReservationService : IWebService
    {
        /// <summary>
        /// 构造 
        /// </summary>
        public AddReservationService(TransProp transProp, IPackage package)
            : base(transProp, package)
        {
            // Each constructed instance starts its own endless sweep; because it is a background
            // thread, it does not keep the process alive.
            new Thread(ListenOverDueReservationInfo) { IsBackground = true }.Start();
        }
        /// <summary>
        /// 获取URL
        /// </summary>
        /// <returns></returns>
        public override string GetUrl()
        {
            return base.GetUrl();
        }

        /// <summary>
        /// 处理post请求
        /// </summary>
        /// <returns></returns>
        public override string ProcessPost(string request)
        {

            return base.ProcessPost(request); 
        }

        public override string DoWork(string request)
        {
            string res = "";
            int resCode = -1;
            string resMsg = "";
            AddReservationResponse jsonResponse = new AddReservationResponse();

            try
            {
                LogFile.WriteLogMessage("添加预约车辆信息,请求：" + request);
                AddReservationRequest jsonRequest = JsonConvert.DeserializeObject<AddReservationRequest>(request);

                tc_appointment BLLAppointment = new tc_appointment();
                DateTime dtNow = DateTime.Now;
                // Validation runs before any database access; a non-empty message skips all writes
                // and becomes resMsg with resCode 1.
                string strCheckInputResult = CheckInput(jsonRequest);
                if (string.IsNullOrEmpty(strCheckInputResult))
                {
                    // Only one reservation per car is touched: the last one the BLL considers
                    // valid at dtNow, or none when the lookup returns null.
                    ACS_Parking.Model.tc_appointment modelOrignal = BLLAppointment.GetLastValidModelByCarCode(jsonRequest.carCode, dtNow);

                    //预约车取消预约
                    if (!string.IsNullOrEmpty(jsonRequest.act) && jsonRequest.act == "0")
                    {
                        // Cancelling marks the existing reservation with Flag 0 rather than
                        // deleting it; when none exists, the cancel still reports success, so
                        // repeating it gives the same answer.
                        if (modelOrignal != null)
                        {
                            modelOrignal.Flag = 0;
                            if (BLLAppointment.Update(modelOrignal))
                            {
                                resCode = 0;
                                resMsg = "删除预约车辆成功：" + jsonRequest.carCode;
                            }
                            else
                            {
                                resCode = 2;
                                resMsg = "删除预约车辆失败：" + jsonRequest.carCode;
                            }
                        }
                        else
                        {
                            resCode = 0;
                            resMsg = "删除预约车辆成功：" + jsonRequest.carCode;
                        }
                    }
                    else
                    {
                        // This parse has no guard of its own, but CheckInput has already parsed
                        // endTime for this branch, so a malformed value never reaches this line.
                        DateTime dtEndTime = DateTime.Parse(jsonRequest.endTime);
                        if (modelOrignal != null)//如果存在有效预约则更新
                        {
                            modelOrignal.CarCode = jsonRequest.carCode;
                            // A missing beginTime means the reservation starts now; a present but
                            // invalid one throws and is answered with resCode 1.
                            modelOrignal.BeginTime = !string.IsNullOrEmpty(jsonRequest.beginTime) ? DateTime.Parse(jsonRequest.beginTime) : dtNow;
                            modelOrignal.EndTime = dtEndTime;
                            // The incoming fee is stored divided by 100, for example 1550 becomes
                            // 15.50.
                            modelOrignal.Fee = (decimal)jsonRequest.fee / 100;
                            modelOrignal.Flag = 1;
                            // AddTime is reset on every update, so it holds the time of the latest
                            // change rather than the original creation time.
                            modelOrignal.AddTime = dtNow;
                            modelOrignal.Remark1 = jsonRequest.note;
                            if (BLLAppointment.Update(modelOrignal))
                            {
                                resCode = 0;
                                resMsg = "更新预约车辆成功：" + jsonRequest.carCode;
                            }
                            else
                            {
                                resCode = 2;
                                resMsg = "更新预约车辆失败：" + jsonRequest.carCode;
                            }
                        }
                        else
                        {
                            modelOrignal = new ACS_Parking.Model.tc_appointment();
                            modelOrignal.CarCode = jsonRequest.carCode;
                            modelOrignal.BeginTime = !string.IsNullOrEmpty(jsonRequest.beginTime) ? DateTime.Parse(jsonRequest.beginTime) : dtNow;
                            modelOrignal.EndTime = dtEndTime;
                            modelOrignal.Fee = (decimal)jsonRequest.fee / 100;
                            modelOrignal.Flag = 1;
                            modelOrignal.AddTime = dtNow;
                            modelOrignal.Remark1 = jsonRequest.note;
                            if (BLLAppointment.Add(modelOrignal))
                            {
                                resCode = 0;
                                resMsg = "添加预约车辆成功：" + jsonRequest.carCode;
                            }
                            else
                            {
                                resCode = 2;
                                resMsg = "添加预约车辆失败：" + jsonRequest.carCode;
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
                // Any exception, including malformed JSON, is reported as resCode 1 with a fixed
                // message, while the details go only to the error log.
                resCode = 1;
                resMsg = "添加预约车辆信息异常";

                LogFile.WriteErrorLogMessage("添加预约车辆信息,异常：" + ex.ToString());
            }

            // Serialization is guarded separately; if it fails, res stays empty and the caller
            // receives an empty string.
            try
            {
                jsonResponse.resCode = resCode;
                jsonResponse.resMsg = resMsg;

                res = JsonConvert.SerializeObject(jsonResponse);
                LogFile.WriteLogMessage("添加预约车辆信息，返回：" + res + ";msg:" + resMsg);
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("添加预约车辆信息，严重异常：" + ex.ToString());
            }

            return res;
        }

        /// <summary>
        /// 校验入参
        /// </summary>
        /// <param name="jsonRequest"></param>
        /// <returns></returns>
        private string CheckInput(AddReservationRequest jsonRequest)
        {
            try
            {
                // A null request throws here and is caught below, which produces the generic
                // check-failure message.
                if (string.IsNullOrEmpty(jsonRequest.carCode))
                {
                    return "车牌号不可为空";
                }
                // Cancellation needs only the car code, so the time checks below are skipped when
                // act is 0.
                if (jsonRequest.act == "0")//取消预约无需结束时间
                {
                    return "";
                }
                if (string.IsNullOrEmpty(jsonRequest.endTime))
                {
                    return "结束时间不可为空";
                }
                // An end time earlier than now is rejected; the begin time is not examined here.
                if (DateTime.Parse(jsonRequest.endTime) < DateTime.Now)
                {
                    return "结束时间不能小于当前时间";
                }
            }
            catch (Exception ex)
            {
                LogFile.WriteLogMessage("添加预约车辆信息校验输入数据异常：" + ex.ToString());
                return "校验数据异常";
            }
            return "";
        }


        /// <summary>
        /// 过期未入场的预约信息释放
        /// </summary>
        private void ListenOverDueReservationInfo()
        {
            while (true)
            {
                // The sleep comes before the work, so the first sweep happens five minutes after
                // construction and each later one five minutes after the previous one finishes.
                Thread.Sleep(300000);//5分钟刷新一次
                try
                {
                    tc_parkinglotinfo BLLParkinglotinfo = new tc_parkinglotinfo();
                    tc_appointment BLL_tc_appointment = new tc_appointment();
                    List<ACS_Parking.Model.tc_appointment> resAppointmentList = BLL_tc_appointment.GetModelByCheckNotInOverDue(DateTime.Now);
                    // Uses the first external parking lot's RecordId; an empty list throws, which
                    // ends this pass until the next cycle.
                    int parkingId = BLLParkinglotinfo.GetExternalParkingLotModelList()[0].RecordId;
                    if (resAppointmentList != null && resAppointmentList.Count > 0)
                    {
                        foreach (ACS_Parking.Model.tc_appointment item in resAppointmentList)
                        {
                            // Each expired, unused reservation is turned off with Flag 0, and
                            // Edit_ParkingNumber is called with 1 for the lot, once per
                            // reservation.
                            item.Flag = 0;
                            BLL_tc_appointment.Update(item);
                            //车位数处理
                            CarInOutRecords.Edit_ParkingNumber(1, parkingId);
                            LogFile.WriteLogMessage("预约车辆未入场过期修改车位数：" + item.CarCode);
                        }
                    }
                }

                catch (Exception ex)
                {
                    LogFile.WriteErrorLogMessage("监听释放过期未入场预约车位异常" + ex.ToString());
                }

            }
        }
    }
}

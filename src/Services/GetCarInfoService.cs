/*
 * Answers a JSON query for a parked car's entry record and its current fee. DoWork deserializes
 * the request and looks up the entry row in the tc_usercrdtm_in data layer. It tries the processed
 * serial first, then the exact plate, then the last six characters of the plate. It then asks
 * HolidaysMoney for the receivable amount and the remaining leave time. Each branch stores its
 * result code and message in locals, and a second try block copies them onto the response, so a
 * failed lookup still returns serialized JSON with resCode -1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using RFInterfaceModel;
using RFInterfaceModel.Request;
using RFInterfaceModel.Response;
using Util;
using ACS_Parking.BLL;
using ACS_Parking.Model;
using ACS_Parking.Commons;
using PakingVideo_ParkingCharge;
using System.Windows.Forms;
using ACS_Parking.BLL.Business;

namespace RFInterfaceLib.Services
{
    /// <summary>
    /// 查询车牌信息
    /// </summary>
    public class GetCarInfoService:IWebService
    {
        /// <summary>
        /// Passes the transport settings and package straight to the base class; this service keeps
        /// no state of its own.
        /// </summary>
        public GetCarInfoService(TransProp transProp, IPackage package)
            : base(transProp, package)
        {

        }
        /// <summary>
        /// GetUrl and ProcessPost only delegate to the base implementation unchanged.
        /// </summary>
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
            #region 初始化返回本地变量数据。
            // Stays empty only if serialization itself throws, in which case the caller receives
            // an empty string instead of JSON.
            string strResult = "";
            // -1 is what gets reported when an exception is caught before any branch sets a code.
            int nResCode = -1;
            string sResMsg = "";
            GetCarInfoResponse response = new GetCarInfoResponse();
            #endregion

            try
            {
                LogFile.WriteLogMessage("查询车牌信息，请求："+request);

                #region 1 解析请求
                GetCarInfoRequest getCarInfoRequest = JsonConvert.DeserializeObject<GetCarInfoRequest>(request);
                ParkingChargeClass parkingCharge = new ParkingChargeClass();
                ACS_Parking.BLL.tc_usercrdtm_in bll = new ACS_Parking.BLL.tc_usercrdtm_in();
                ACS_Parking.BLL.tc_usercrdtm userBll = new ACS_Parking.BLL.tc_usercrdtm();
                HolidaysMoney holiday = new HolidaysMoney();
                // Captured once so that payTime, parkingSeconds and the fee calculation all refer
                // to the same instant.
                DateTime dtNowTime = DateTime.Now;

                string sCarCode = getCarInfoRequest.carCode;
                // The lookup uses the processed serial, while response.serial echoes the raw
                // request value.
                string serial = CommonClass.ProcessScjSerial(getCarInfoRequest.serial);
                #endregion

                ACS_Parking.Model.tc_usercrdtm_in model = null;
                bool bMacthCarCode = false;

                // Always passed as zero to GetReceivableAmount.
                int nAdvanceRanToLastSecond = 0;

                #region 2 进行查询
                // These defaults are filled before the lookup so they appear in the response even
                // when no record is found.
                response.serial = getCarInfoRequest.serial;
                response.carCode = sCarCode;
                response.payTime = dtNowTime.ToString("yyyy-MM-dd HH:mm:ss");
                response.isDiscount = 0;
                response.carImage = "";
                response.note = "";

                // A non-empty serial takes precedence and the plate is then never consulted; the
                // plate string "无车牌" is treated like an empty plate.
                if (!string.IsNullOrEmpty(serial))
                {
                    model= bll.GetModelBySerial(serial);
                }
                else if (!string.IsNullOrEmpty(sCarCode) && sCarCode != "无车牌")
                {
                    model= bll.GetModelByCarCodeAndCarCode2(sCarCode);

                    if( model == null)
                    {
                        // Fallback match for plates of at least seven characters: the last six are
                        // searched with LIKE and the newest row by Crdtm wins. For a
                        // seven-character plate, the first character is simply dropped. Single
                        // quotes are doubled before the text goes into the where clause.
                        if (sCarCode.Length >= 7)
                        {
                            string sWhere = " CarCode like '%" + sCarCode.Substring(sCarCode.Length - 6).Replace("'", "''") + "%' order by Crdtm desc";
                            DataSet ds = bll.GetList(sWhere);
                            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                            {
                                model = bll.DataRowToModel(ds.Tables[0].Rows[0]);
                                // Overwrites the echoed plate with the matched record's plate, so
                                // the caller sees which car was actually chosen.
                                response.carCode = model.CarCode;
                                bMacthCarCode = true;
                            }
                        }
                    }
                }


                if (model != null)
                {
                    response.inTime = model.Crdtm.ToString("yyyy-MM-dd HH:mm:ss");
                    // Truncated to whole seconds; an entry 90.7 seconds ago gives "90".
                    response.parkingSeconds=((int)(dtNowTime-model.Crdtm).TotalSeconds).ToString();
                   
                    decimal dTimeOverMoney = 0, dBase = 0, dNormalMoney = 0, dTotalMoney = 0;
                    //是否使用政策
                    int nPolicyType = -1;
                    string sPolicyName = "";
                    List<DateTime> holidayList = new List<DateTime>();
                    DateTime dtRemainTime = dtNowTime;

                    decimal currentDiscountMoney = 0, currentVoucherMoney = 0, currentWriteoffMoney = 0;

                    // Fills many ref outputs, but of these only holidayList is read afterwards in
                    // this method.
                    decimal receivableAmount = holiday.GetReceivableAmount(model, dtNowTime
                        , ref dTimeOverMoney, ref dBase, ref dNormalMoney, ref dTotalMoney
                        , ref nPolicyType, ref sPolicyName, ref holidayList, ref currentDiscountMoney, ref currentVoucherMoney,ref currentWriteoffMoney, nAdvanceRanToLastSecond);
                    // Converts yuan to integer cents and truncates any extra fraction, so 12.345
                    // becomes 1234.
                    response.chargeMoney = (int)(receivableAmount * 100);
                    response.paidMoney = response.chargeMoney;
                    response.JMMoney = 0;
                    response.carImage = model.ImagePath;

                    // A non-empty holiday list marks the response as discounted. When nothing is
                    // owed, the last list entry replaces now as the base for the remaining leave
                    // time.
                    if(holidayList!=null && holidayList.Count > 0)
                    {
                        response.isDiscount = 1;
                        if (receivableAmount <= 0)
                        {
                            dtRemainTime = holidayList[holidayList.Count - 1];
                        }
                    }
                    response.remainLeaveTime = holiday.GetRemainLeaveTime(model, dtNowTime, dtRemainTime, receivableAmount);

                    // Code 1 marks a record found only through the six-character match; code 0
                    // marks an exact hit by serial or plate.
                    if (bMacthCarCode)
                    {
                        nResCode = 1;
                        sResMsg = "未找到车辆进出数据，但匹配到后6位相同的车牌";
                    }
                    else
                    {
                        nResCode = 0;
                        sResMsg = "成功";
                    }
                   
                }
                else
                {
                    // Placeholder entry time and code 3 are used when nothing matched, including
                    // when neither a serial nor a usable plate was supplied.
                    response.inTime = "2000-01-01 00:00:00";
                    response.chargeMoney = 0;
                    nResCode = 3;
                    sResMsg = "未找到车辆出入口数据";
                }
                #endregion
            }
            catch(Exception ex)
            {
                // The message keeps whatever value it had before the failure, usually empty.
                nResCode = -1;
                LogFile.WriteErrorLogMessage("查询车牌信息，返回异常：" + ex.ToString());
            }


            #region 组装返回数据

            try
            {
                // Copied here rather than in each branch so that the catch path above also gets
                // its code reported.
                response.resCode = nResCode;
                response.resMsg = sResMsg;
                strResult = JsonConvert.SerializeObject(response);
                LogFile.WriteLogMessage("查询车牌信息，返回：" + strResult + ";msg:"+sResMsg);
            }
            catch(Exception ex)
            {
                LogFile.WriteErrorLogMessage("查询车牌信息，严重异常：" + ex.ToString());
            }
            #endregion


            return strResult;
        }
    }
}

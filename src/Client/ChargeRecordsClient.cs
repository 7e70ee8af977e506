/*
 * Uploads charge records to the "ChargeRecords" interface one at a time, resuming after the
 * highest RecordId already accepted. The cursor lives in DBConfigInfo and is saved after every
 * successful send. Each run reads the rows above the cursor and posts them in turn. It stops at
 * the first empty reply and leaves that record for the next run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ACS_Parking.BLL;
using ACS_Parking.Commons;
using ACS_Parking.Model;
using ACS_Parking.Commons.Fun;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Util;


namespace RFInterfaceLib.Client
{
    public class ChargeRecordsClient
    {
         
        /// <summary>
        /// Static BLL instances shared by every call of UploadChargeRecord.
        /// </summary>
        static ACS_Parking.BLL.pb_GetDataByStoredProcedure bll_GetDataByPrc = new ACS_Parking.BLL.pb_GetDataByStoredProcedure();
        static   ACS_Parking.BLL.tc_chargerecordinfo blltc_chargerecordinfo = new ACS_Parking.BLL.tc_chargerecordinfo();

        static ACS_Parking.BLL.pb_sysParam bll_param = new ACS_Parking.BLL.pb_sysParam();


        public static   void UploadChargeRecord()
        {
            try
            {
                TransProp tp = InterfaceConfigInfo.GetTransPropClientByName("ChargeRecords");
                if(tp ==null)
                {
                    return;
                }
                
                int totalPage = 0;
                // The filter is built from the saved cursor: with the cursor at 500, only rows
                // with RecordId above 500 are read.
                string wherestr = " RecordId>" + DBConfigInfo.interface_upload_charge_records_recordid;

                // totalPage is filled by reference and is only used in the log line below.
                DataSet ds = bll_GetDataByPrc.Get_RecordPage(10, 0, wherestr,ref totalPage, "tc_chargerecordinfo", "RecordId", 0);
                if (ds == null || ds.Tables.Count < 1 || ds.Tables[0].Rows.Count < 1)
                {
                    return ;
                }

                LogFile.WriteLogMessage("共查询到待上传缴费记录共" + totalPage + "条");
                List<ACS_Parking.Model.tc_chargerecordinfo> list_card_transaction = blltc_chargerecordinfo.DataTableToList(ds.Tables[0]);

                foreach (ACS_Parking.Model.tc_chargerecordinfo model in list_card_transaction)
                {
                    JObject jo = null;
                    try
                    {
                        // A null InTime is sent as an empty string, and a null or empty GUID as an
                        // empty string.
                        jo = new JObject(
                            new JProperty("recordID", model.RecordId.ToString()),
                            new JProperty("carCode", model.CarCode),
                            new JProperty("inTime", model.InTime == null ? "" : model.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss")),
                            new JProperty("payTime", model.ChargeDate.ToString("yyyy-MM-dd HH:mm:ss")),
                            new JProperty("GUID", string.IsNullOrEmpty(model.GUID) ? "" : model.GUID),
                            new JProperty("chargeMoney", (int)(model.ReceivableAmount * 100)),
                            new JProperty("paidMoney", (int)(model.RealChargeAmount * 100)),
                            new JProperty("JMMoney", (int)(model.ReductionAmount * 100)),
                            new JProperty("chargeType", model.ChargeType),
                            new JProperty("chargeSource", model.ChargeSource),
                            new JProperty("amountType", model.AmountType)
                        );
                    }
                    catch
                    {
                        // A record whose fields can't be converted is skipped without moving the
                        // cursor past it.
                        continue;
                    }
                    if (jo != null)
                    {
                        string value = JsonConvert.SerializeObject(jo);
                        
                        string result = HttpClient.HttpSend("ChargeRecords", value);

                        // HttpSend returns an empty string on any configuration, transport or
                        // unpacking failure, so an empty reply ends this batch.
                        if (string.IsNullOrEmpty(result))
                        {
                            break;
                        }
                        else
                        {
                            // The cursor moves after each accepted record. If rows 501–510 are
                            // read and the send for 503 comes back empty, the cursor stays at 502
                            // and 503 is sent again on the next run.
                            DBConfigInfo.interface_upload_charge_records_recordid = model.RecordId;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("上传缴费记录出现异常，ex："+ex);
            }
        }

    }
}

/*
 * Totals the parking-space counts of every external parking lot and posts them as one JSON request
 * through the "BerthNumber" interface. Nothing is sent when that interface has no client
 * configuration. Any failure, including one in the database read, is only logged.
 */
using System;
using System.Collections.Generic;
using ACS_Parking.BLL;
using ACS_Parking.Commons;
using ACS_Parking.Model;
using ACS_Parking.Commons.Fun;
using Newtonsoft.Json;


namespace RFInterfaceLib.Client
{
    public class BerthNumberClient
    {
        public static void UpLoadBerthNumber()
        {
            try
            {
                TransProp tp = InterfaceConfigInfo.GetTransPropClientByName("BerthNumber");
                if (tp == null)
                {
                    return;
                }
                RFInterfaceModel.Request.SendBerthNumberRequest berthNumber = new RFInterfaceModel.Request.SendBerthNumberRequest();
                ACS_Parking.BLL.tc_parkinglotinfo bll = new ACS_Parking.BLL.tc_parkinglotinfo();

                List<ACS_Parking.Model.tc_parkinglotinfo> lotList = bll.GetExternalParkingLotModelList();
                if (lotList != null && lotList.Count > 0)
                {
                    // Adds each lot's CountCw, StopCw and PrepCw onto the request's three totals.
                    // For example, lots of 100/40/60 and 50/10/40 give totals of 150, 50 and 100.
                    // With no external lots the request is still sent, with its totals untouched.
                    foreach (ACS_Parking.Model.tc_parkinglotinfo model in lotList)
                    {
                        berthNumber.totalNum = berthNumber.totalNum + model.CountCw;
                        berthNumber.totalStopNum = berthNumber.totalStopNum + model.StopCw;
                        berthNumber.totalRemainNum = berthNumber.totalRemainNum + model.PrepCw;
                    }
                }
                string value = JsonConvert.SerializeObject(berthNumber);

                // The reply is not checked, so a failed send is not retried here.
                string result = HttpClient.HttpSend("BerthNumber", value);
            }
            catch (Exception ex)
            {
                Util.LogFile.WriteErrorLogMessage("发送车位数据异常" + ex.ToString());
            }
        }
    }
}

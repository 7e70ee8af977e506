/*
 * Retries one previously failed upload per call. It takes the first stored record, adds that
 * record's RecordID to its saved JSON and posts the result through the "ReSend" interface. The
 * stored record is deleted only when a non-empty reply comes back.
 */
using System;
using ACS_Parking.BLL;
using ACS_Parking.Commons;
using ACS_Parking.Model;
using ACS_Parking.Commons.Fun;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Util;



namespace RFInterfaceLib.Client
{
    public class ReSendClient
    {
        public static void UpLoadReSendData()
        {
            try
            {
                TransProp tp = InterfaceConfigInfo.GetTransPropClientByName("ReSend");
                if (tp == null)
                {
                    return;
                }
                ACS_Parking.BLL.tc_notuploadinterfacerecords notBll = new ACS_Parking.BLL.tc_notuploadinterfacerecords();
                ACS_Parking.Model.tc_notuploadinterfacerecords model = notBll.GetTopOne();
                if (model != null)
                {
                    string jsonStr = model.SerialData;
                    JObject jo = JObject.Parse(jsonStr);
                    // JObject.Add throws if the saved JSON already has a RecordID property. The
                    // exception is logged and the record stays stored for the next call.
                    jo.Add("RecordID", model.RecordID);
                    string value = JsonConvert.SerializeObject(jo);
                    // This is a plain text replacement over the whole JSON. Both channel field
                    // names go out as channelId, and any value containing these words changes as
                    // well.
                    value = value.Replace("inChannelId", "channelId").Replace("outChannelId", "channelId");
                    string result = HttpClient.HttpSend("ReSend", value);
                    if (!String.IsNullOrEmpty(result))
                    {
                        notBll.Delete(model.RecordID);
                        LogFile.WriteLogMessage("删除重发数据: " + model.RecordID);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogMessage("重发数据异常" + ex.ToString());
            }
        }
    }
}

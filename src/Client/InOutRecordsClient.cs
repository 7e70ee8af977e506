/*
 * Runs the SQL text held in sqlStr, turns each result row into a dictionary keyed by column name,
 * and posts each row as its own JSON message to the "InOutRecords" endpoint through
 * HttpClient.HttpSend. Callers must assign sqlStr before calling DoWork. intervalTime is only
 * stored here.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using RFInterfaceModel.Response;
using Newtonsoft.Json;
using RFInterfaceLib.Services;
using ACS_Parking.Commons;
using ACS_SocketLib;
using PakingVideo_ParkingCharge;
using Util;
using System.Data;
using ACS_Parking.Model;
using ACS_Parking.BLL;
using ACS_Parking.Commons.CommonInterface;
using RFInterfaceModel;
using RFInterfaceModel.Request;
using ACS_SocketLib.Entity;

namespace RFInterfaceLib.Client
{
    public class InOutRecordsClient
    {  
        /// <summary>
        /// Query text passed as-is to DbHelperMySQL.Query on every DoWork call.
        /// </summary>
        public string sqlStr = "";
        public int intervalTime =5000;     

        public void DoWork()
        {
            try
            {
                DataSet ds = ACS_Parking.DBUtility.DbHelperMySQL.Query(sqlStr);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        Dictionary<string, object> record = new Dictionary<string, object>();
                        foreach (DataColumn column in ds.Tables[0].Columns)
                        {
                            // DBNull is mapped to null so the serialized JSON carries null for
                            // empty columns.
                            record[column.ColumnName] = row[column] == DBNull.Value ? null : row[column];
                        }
                        // Each row is sent separately. An exception from any send ends the loop,
                        // so the remaining rows are not sent. DateFormatString writes DateTime
                        // columns as year-month-day and 24-hour time.
                        HttpClient.HttpSend("InOutRecords", JsonConvert.SerializeObject(record, new JsonSerializerSettings { DateFormatString = "yyyy-MM-dd HH:mm:ss" }));
                    }
                }
            }
            catch (Exception)
            {

                // Any query or send failure goes back to the caller unchanged.
                throw;
            }                      
        }               
    }
}

// Stand-in for the host program's business layer (ACS_Parking.BLL): one class a table over MariaDB,
// rows mapped to the model by column name. Where-strings from callers are used as given; every
// query written here takes its values as parameters.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using ACS_Parking.DBUtility;
using MySqlConnector;

namespace ACS_Parking.BLL
{
    /// <summary>
    /// Reads and writes each table through DataAccess&lt;T&gt;, which takes the table name from T's
    /// type name and the columns from T's string and value-type properties. A read fills a
    /// DataTable through DbHelperMySQL, and each row becomes a new T by reflection: columns the row
    /// lacks and DBNull values are skipped, and other values are converted to the property's type,
    /// unwrapping Nullable first. Add writes every column except the key, and Update sets every
    /// column except the key, matched by the key's own value. Each subclass passes its key column
    /// name and adds lookups built on Select or First. Some calls chain: pi_interface fills each
    /// interface's Parameters, SetItemValueByKey inserts when its update matches no row, and
    /// RenewalLongUser adds a charge record only after the user update succeeds.
    /// </summary>
    public class DataAccess<T> where T : new()
    {
        readonly string keyName;

        protected DataAccess(string keyName)
        {
            this.keyName = keyName;
        }

        protected static string TableName
        {
            get { return typeof(T).Name; }
        }

        static IEnumerable<PropertyInfo> Columns
        {
            get { return typeof(T).GetProperties().Where(p => p.PropertyType == typeof(string) || p.PropertyType.IsValueType); }
        }

        public DataSet GetList(string strWhere)
        {
            return DbHelperMySQL.Query("select * from " + TableName + (string.IsNullOrWhiteSpace(strWhere) ? "" : " where " + strWhere));
        }

        public virtual List<T> GetModelList(string strWhere)
        {
            return DataTableToList(GetList(strWhere).Tables[0]);
        }

        public T GetModel(int id)
        {
            return First("select * from " + TableName + " where " + keyName + "=@id", new MySqlParameter("@id", id));
        }

        protected List<T> Select(string sql, params MySqlParameter[] cmdParms)
        {
            return DataTableToList(DbHelperMySQL.Query(sql, cmdParms).Tables[0]);
        }

        protected T First(string sql, params MySqlParameter[] cmdParms)
        {
            return Select(sql, cmdParms).FirstOrDefault();
        }

        public List<T> DataTableToList(DataTable dt)
        {
            return dt.Rows.Cast<DataRow>().Select(DataRowToModel).ToList();
        }

        public T DataRowToModel(DataRow row)
        {
            T model = new T();
            foreach (PropertyInfo p in Columns)
            {
                if (!row.Table.Columns.Contains(p.Name) || row[p.Name] == DBNull.Value)
                {
                    continue;
                }
                Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                p.SetValue(model, Convert.ChangeType(row[p.Name], type));
            }
            return model;
        }

        public bool Add(T model)
        {
            List<PropertyInfo> cols = Columns.Where(p => p.Name != keyName).ToList();
            string sql = "insert into " + TableName + " (" + string.Join(",", cols.Select(p => "`" + p.Name + "`"))
                + ") values (" + string.Join(",", cols.Select(p => "@" + p.Name)) + ")";
            return DbHelperMySQL.ExecuteSql(sql, cols.Select(p => new MySqlParameter("@" + p.Name, p.GetValue(model))).ToArray()) > 0;
        }

        public bool Update(T model)
        {
            List<PropertyInfo> cols = Columns.ToList();
            string sql = "update " + TableName + " set " + string.Join(",", cols.Where(p => p.Name != keyName).Select(p => "`" + p.Name + "`=@" + p.Name))
                + " where " + keyName + "=@" + keyName;
            return DbHelperMySQL.ExecuteSql(sql, cols.Select(p => new MySqlParameter("@" + p.Name, p.GetValue(model))).ToArray()) > 0;
        }

        public bool Delete(int id)
        {
            return DbHelperMySQL.ExecuteSql("delete from " + TableName + " where " + keyName + "=@id", new MySqlParameter("@id", id)) > 0;
        }
    }

    public class pi_package : DataAccess<Model.pi_package>
    {
        public pi_package() : base("ID") { }
    }

    public class pi_interface : DataAccess<Model.pi_interface>
    {
        public pi_interface() : base("ID") { }

        /// <summary>
        /// 接口列表，带出各接口的字段配置
        /// </summary>
        public override List<Model.pi_interface> GetModelList(string strWhere)
        {
            List<Model.pi_interface> list = base.GetModelList(strWhere);
            pi_parameter bllParam = new pi_parameter();
            foreach (Model.pi_interface item in list)
            {
                item.Parameters = bllParam.GetListByInterfaceID(item.ID);
            }
            return list;
        }
    }

    public class pi_parameter : DataAccess<Model.pi_parameter>
    {
        public pi_parameter() : base("ID") { }

        public List<Model.pi_parameter> GetListByInterfaceID(int interfaceID)
        {
            return Select("select * from pi_parameter where InterfaceID=@id order by ID", new MySqlParameter("@id", interfaceID));
        }
    }

    public class pi_client : DataAccess<Model.pi_client>
    {
        public pi_client() : base("ID") { }
    }

    public class pb_local_info : DataAccess<Model.pb_local_info>
    {
        public pb_local_info() : base("ID") { }

        public string GetItemValueByKey(string key)
        {
            Model.pb_local_info model = First("select * from pb_local_info where ItemKey=@key", new MySqlParameter("@key", key));
            return model == null ? null : model.ItemValue;
        }

        public bool SetItemValueByKey(string key, string value)
        {
            return DbHelperMySQL.ExecuteSql("update pb_local_info set ItemValue=@value where ItemKey=@key", new MySqlParameter("@key", key), new MySqlParameter("@value", value)) > 0
                || Add(new Model.pb_local_info { ItemKey = key, ItemValue = value });
        }
    }

    public class pb_operator : DataAccess<Model.pb_operator>
    {
        public pb_operator() : base("OperatorID") { }

        public Model.pb_operator GetModelByAccountAndPassword(string account, string password)
        {
            return First("select * from pb_operator where LoginAccounts=@account and LoginPassword=@password",
                new MySqlParameter("@account", account), new MySqlParameter("@password", password));
        }
    }

    public class pb_station : DataAccess<Model.pb_station>
    {
        public pb_station() : base("DeviceID") { }

        /// <summary>
        /// 终端号对应的设备ID，未知时为0
        /// </summary>
        public int Get_DeviceIDByStationNo(string stationNo)
        {
            Model.pb_station model = First("select * from pb_station where StationNo=@no", new MySqlParameter("@no", stationNo));
            return model == null ? 0 : model.DeviceID;
        }

        public Model.pb_station GetModelBySerialNumber(string serialNumber)
        {
            return First("select * from pb_station where SerialNumber=@serial", new MySqlParameter("@serial", serialNumber));
        }
    }

    public class pb_sysParam : DataAccess<Model.pb_sysparam>
    {
        public pb_sysParam() : base("ID") { }
    }

    public class tc_mobileinfo : DataAccess<Model.tc_mobileinfo>
    {
        public tc_mobileinfo() : base("ID") { }
    }

    public class tc_channel : DataAccess<Model.tc_channel>
    {
        public tc_channel() : base("ChannelID") { }

        public string Get_ChannelName(int channelID)
        {
            Model.tc_channel model = GetModel(channelID);
            return model == null ? "" : model.ChannelName;
        }

        /// <summary>
        /// 入口通道的收费规则
        /// </summary>
        public int GetInChannelChargeRuleID()
        {
            Model.tc_channel model = First("select * from tc_channel where InOrOut=0 order by ChannelID");
            return model == null ? 0 : model.ChargeRuleID;
        }
    }

    public class tc_chargerule : DataAccess<Model.tc_chargerule>
    {
        public tc_chargerule() : base("ChargeRuleID") { }
    }

    public class tc_parkinglotinfo : DataAccess<Model.tc_parkinglotinfo>
    {
        public tc_parkinglotinfo() : base("RecordId") { }

        public List<Model.tc_parkinglotinfo> GetExternalParkingLotModelList()
        {
            return Select("select * from tc_parkinglotinfo where IsExternal=1 order by RecordId");
        }

        /// <summary>
        /// 外场余位数，带出总车位与在场车辆数
        /// </summary>
        public int GetExternalParkingLotSpareBerth(out int total, out int stopped)
        {
            List<Model.tc_parkinglotinfo> list = GetExternalParkingLotModelList();
            total = list.Sum(item => item.CountCw);
            stopped = list.Sum(item => item.StopCw);
            return list.Sum(item => item.PrepCw);
        }
    }

    public class tc_usercrdtm_in : DataAccess<Model.tc_usercrdtm_in>
    {
        public tc_usercrdtm_in() : base("ID") { }

        public Model.tc_usercrdtm_in GetModelBySerial(string serial)
        {
            return First("select * from tc_usercrdtm_in where Serial=@serial order by Crdtm desc", new MySqlParameter("@serial", serial));
        }

        public Model.tc_usercrdtm_in GetModelByCarCode(string carCode)
        {
            return First("select * from tc_usercrdtm_in where CarCode=@carCode order by Crdtm desc", new MySqlParameter("@carCode", carCode));
        }

        public Model.tc_usercrdtm_in GetModelByCarCodeAndCarCode2(string carCode)
        {
            return First("select * from tc_usercrdtm_in where CarCode=@carCode or CarCode2=@carCode order by Crdtm desc", new MySqlParameter("@carCode", carCode));
        }

        /// <summary>
        /// 车牌与副车牌互换
        /// </summary>
        public bool ChangeCarCodeAndCarCode2ByCarCodeAndTime(string carCode, string carCode2, DateTime crdtm)
        {
            return DbHelperMySQL.ExecuteSql("update tc_usercrdtm_in set CarCode=@carCode2, CarCode2=@carCode where CarCode=@carCode and Crdtm=@crdtm",
                new MySqlParameter("@carCode", carCode), new MySqlParameter("@carCode2", carCode2), new MySqlParameter("@crdtm", crdtm)) > 0;
        }
    }

    /// <summary>
    /// 车辆进出记录
    /// </summary>
    public class tc_usercrdtm
    {
    }

    public class tc_chargerecordinfo : DataAccess<Model.tc_chargerecordinfo>
    {
        public tc_chargerecordinfo() : base("RecordId") { }

        /// <summary>
        /// 本次停车（同车牌同入场时间）的缴费记录
        /// </summary>
        public List<Model.tc_chargerecordinfo> GetListByCarCodeAndInTime(string carCode, DateTime inTime)
        {
            return Select("select * from tc_chargerecordinfo where CarCode=@carCode and InTime=@inTime order by ChargeDate",
                new MySqlParameter("@carCode", carCode), new MySqlParameter("@inTime", inTime));
        }
    }

    public class tc_Charge_JM : DataAccess<Model.tc_Charge_JM>
    {
        public tc_Charge_JM() : base("JMTypeId") { }

        public Model.tc_Charge_JM GetModelByJMKind(int jmKind)
        {
            return First("select * from tc_Charge_JM where JMKind=@kind order by JMTypeId", new MySqlParameter("@kind", jmKind));
        }

        /// <summary>
        /// 通用减免：所列减免类型的规则
        /// </summary>
        public List<Model.tc_Charge_JM> GetGeneralReliefList(string kinds)
        {
            int[] kindList = kinds.Split(',').Select(int.Parse).ToArray();
            return GetModelList("").FindAll(item => item.JMKind != null && kindList.Contains(item.JMKind.Value));
        }
    }

    public class tc_usercarcodewhiteinfo : DataAccess<Model.tc_usercarcodewhiteinfo>
    {
        public tc_usercarcodewhiteinfo() : base("RecordID") { }

        /// <summary>
        /// 删除，isLogic为true时只做删除标记
        /// </summary>
        public bool Delete(int recordID, bool isLogic)
        {
            return isLogic
                ? DbHelperMySQL.ExecuteSql("update tc_usercarcodewhiteinfo set isDelete=1 where RecordID=@id", new MySqlParameter("@id", recordID)) > 0
                : Delete(recordID);
        }
    }

    public class tc_appointment : DataAccess<Model.tc_appointment>
    {
        public tc_appointment() : base("ID") { }

        /// <summary>
        /// 车辆最近一条有效预约
        /// </summary>
        public Model.tc_appointment GetLastValidModelByCarCode(string carCode, DateTime now)
        {
            return First("select * from tc_appointment where CarCode=@carCode and Flag=1 and EndTime>=@now order by AddTime desc, ID desc",
                new MySqlParameter("@carCode", carCode), new MySqlParameter("@now", now));
        }

        /// <summary>
        /// 已过期且未入场的有效预约
        /// </summary>
        public List<Model.tc_appointment> GetModelByCheckNotInOverDue(DateTime now)
        {
            return Select("select * from tc_appointment where Flag=1 and EndTime<@now and CarCode not in (select CarCode from tc_usercrdtm_in)",
                new MySqlParameter("@now", now));
        }
    }

    public class tc_userinfo : DataAccess<Model.tc_userinfo>
    {
        public tc_userinfo() : base("UserID") { }

        public Model.tc_userinfo GetModelByCarCode(string carCode)
        {
            return First("select * from tc_userinfo where CarCode=@carCode", new MySqlParameter("@carCode", carCode));
        }

        /// <summary>
        /// 长期车续费：修改有效期并记录收费
        /// </summary>
        public bool RenewalLongUser(string carCode, DateTime? beginTime, DateTime endTime, DateTime payTime, int userID, string amountType, decimal money,
            string chargeType, string chargeSource, int deviceID, int channelID, string remark1, string remark2, string remark3, string remark4)
        {
            Model.tc_userinfo model = GetModelByCarCode(carCode);
            if (model == null)
            {
                return false;
            }
            model.Bgndt = beginTime ?? model.Bgndt;
            model.Enddt = endTime;
            int nChargeType;
            return Update(model) && new tc_chargerecordinfo().Add(new Model.tc_chargerecordinfo
            {
                GUID = Guid.NewGuid().ToString("N"),
                CarCode = carCode,
                ChargeDate = payTime,
                ReceivableAmount = money,
                RealChargeAmount = money,
                ChargeType = int.TryParse(chargeType, out nChargeType) ? nChargeType : 0,
                ChargeSource = chargeSource,
                AmountType = amountType,
                OperatorID = userID,
                DeviceId = deviceID,
                ChannelID = channelID,
                ChargeRuleID = model.ChargeRuleID,
            });
        }
    }

    public class tc_notuploadinterfacerecords : DataAccess<Model.tc_notuploadinterfacerecords>
    {
        public tc_notuploadinterfacerecords() : base("RecordID") { }

        public Model.tc_notuploadinterfacerecords GetTopOne()
        {
            return First("select * from tc_notuploadinterfacerecords order by RecordID limit 1");
        }
    }

    public class view_camerabychannel : DataAccess<Model.view_camerabychannel>
    {
        public view_camerabychannel() : base("ID") { }
    }

    public class pb_GetDataByStoredProcedure
    {
        /// <summary>
        /// 分页查询，orderType 0：升序 其他：降序；pageIndex 从0起
        /// </summary>
        public DataSet Get_RecordPage(int pageSize, int pageIndex, string strWhere, ref int totalCount, string tableName, string orderField, int orderType)
        {
            string where = string.IsNullOrWhiteSpace(strWhere) ? "" : " where " + strWhere;
            totalCount = Convert.ToInt32(DbHelperMySQL.Query("select count(*) from " + tableName + where).Tables[0].Rows[0][0]);
            return DbHelperMySQL.Query("select * from " + tableName + where + " order by " + orderField + (orderType == 0 ? " asc" : " desc")
                + " limit @size offset @offset", new MySqlParameter("@size", pageSize), new MySqlParameter("@offset", pageSize * pageIndex));
        }
    }

    /// <summary>
    /// 车辆进出场记录与车位数
    /// </summary>
    public static class CarInOutRecords
    {
        /// <summary>
        /// 保存在场记录
        /// </summary>
        public static bool Save_CarInRecordByCarCode(int channelID, int parkingLotID, string carCode, string carCode2, DateTime inTime, string imagePath, int chargeRuleID,
            string recordID, string cardNo, int userType, string carColor, string carBrand, string carType, string plateColor, string serial)
        {
            return new tc_usercrdtm_in().Add(new Model.tc_usercrdtm_in
            {
                RecordID = recordID,
                CarCode = carCode,
                CarCode2 = carCode2,
                Serial = serial,
                Crdtm = inTime,
                ChannelID = channelID,
                ParkingLotID = parkingLotID,
                ChargeRuleID = chargeRuleID,
                ImagePath = imagePath,
            });
        }

        /// <summary>
        /// 保存进出记录（tc_usercrdtm），inOrOut 0：入场 1：出场
        /// </summary>
        public static bool Save_CarInOrOutRecordByCarCode(int channelID, int parkingLotID, string carCode, string carCode2, DateTime time, int inOrOut, string imagePath,
            int chargeRuleID, string recordID, int userType, string cardNo, string carColor, string plateColor, string remark, string serial)
        {
            return DbHelperMySQL.ExecuteSql("insert into tc_usercrdtm (RecordID, CarCode, Crdtm, InOrOut, ChannelID, ParkingLotID, ChargeRuleID, Serial) values (@recordID, @carCode, @time, @inOrOut, @channelID, @parkingLotID, @chargeRuleID, @serial)",
                new MySqlParameter("@recordID", recordID), new MySqlParameter("@carCode", carCode), new MySqlParameter("@time", time), new MySqlParameter("@inOrOut", inOrOut),
                new MySqlParameter("@channelID", channelID), new MySqlParameter("@parkingLotID", parkingLotID), new MySqlParameter("@chargeRuleID", chargeRuleID), new MySqlParameter("@serial", serial)) > 0;
        }

        /// <summary>
        /// 修改车位数，type 0：占用一个车位 1：释放一个车位；space 带出余位数
        /// </summary>
        public static bool Edit_ParkingNumber(int type, int parkingLotID, int channelID, ref int space)
        {
            int step = type == 0 ? 1 : -1;
            bool result = DbHelperMySQL.ExecuteSql("update tc_parkinglotinfo set StopCw=StopCw+@step, PrepCw=PrepCw-@step where RecordId=@id",
                new MySqlParameter("@step", step), new MySqlParameter("@id", parkingLotID)) > 0;
            Model.tc_parkinglotinfo lot = new tc_parkinglotinfo().GetModel(parkingLotID);
            space = lot == null ? 0 : lot.PrepCw;
            return result;
        }

        public static bool Edit_ParkingNumber(int type, int parkingLotID)
        {
            int space = 0;
            return Edit_ParkingNumber(type, parkingLotID, 0, ref space);
        }
    }
}

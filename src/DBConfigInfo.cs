/*
 * Keeps the charge-record upload cursor in the local key/value store reached through
 * pb_local_info, cached in a static string.
 */
using ACS_Parking.BLL;

namespace RFInterfaceLib
{
    public class DBConfigInfo
    {
        public static ACS_Parking.BLL.pb_local_info bllpb_local_info = new ACS_Parking.BLL.pb_local_info();


        private static string _interface_upload_charge_records_recordid;

        /// <summary>
        /// The getter reads the store only while the cache is empty. Once a value is cached, later
        /// changes to the stored value are not seen. A missing or empty value reads as 0, and a
        /// non-numeric stored value makes int.Parse throw.
        /// </summary>
        public static int interface_upload_charge_records_recordid
        {
            get
            {
                if (string.IsNullOrEmpty(_interface_upload_charge_records_recordid))
                {
                    _interface_upload_charge_records_recordid = GetValue("interface_upload_charge_records_recordid");
                }
                if (string.IsNullOrEmpty(_interface_upload_charge_records_recordid))
                {
                    _interface_upload_charge_records_recordid = "0";
                }
                return int.Parse(_interface_upload_charge_records_recordid);
            }
            set
            {
                // The cache is updated before the store is written. SetValue's bool result is
                // ignored, so the cache holds the new value even if the write fails.
                _interface_upload_charge_records_recordid = value.ToString();
                SetValue("interface_upload_charge_records_recordid", _interface_upload_charge_records_recordid);
            }
        }

        #region GetValue
        public static string GetValue(string key)
        {
            return bllpb_local_info.GetItemValueByKey(key);
        }
        #endregion

        #region SetValue
        public static bool SetValue(string key, string value)
        {
            return bllpb_local_info.SetItemValueByKey(key, value);
        }
        #endregion
    }
}

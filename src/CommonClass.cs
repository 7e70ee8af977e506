/*
 * Holds process-wide static fields and plain data-contract classes for cars, charges and parking
 * areas. The DataMember Order values fix the order in which DataContractSerializer writes members;
 * members sharing an Order are then written alphabetically. ProcessScjSerial trims long serial
 * strings to a fixed 16-character slice.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using RFInterfaceModel;
using Util;

namespace RFInterfaceLib
{
    public class CommonClass
    {
        /// <summary>
        /// Public static fields are shared by every caller in the process and are not guarded by
        /// any lock here.
        /// </summary>
        public static int Dogcount = 0;
        public static bool isRightDog = false;
        public static string ImageDicPath;
        public static string DogParamForWebServices;
        
       
        /// <summary>
        /// 处理串口号，长度超过30时截取第8位起的16位并转为大写
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        public static string ProcessScjSerial(string serial)
        {
            string result = serial;
            // Only strings longer than 30 characters are cut, which also guarantees Substring(8,
            // 16) has the 24 characters it needs. A 32-character input returns its characters at
            // index 8 through 23 in upper case, while a null, empty or 30-character input comes
            // back unchanged.
            if (!(String.IsNullOrEmpty(serial)) && serial.Length>30)
            {
                result = serial.Substring(8, 16).ToUpper();
            }
            return result;
        }
        
    }

    [DataContractAttribute]
    public class CarCodes
    {
        /// <summary>
        /// The list is exposed as is through the carCode property, with no copy and no null
        /// default.
        /// </summary>
        private List<string> _carCode;

        [DataMember(Order=0)]
        public List<string> carCode
        {
            get { return _carCode; }
            set { _carCode = value; }
        }
    }

    [DataContractAttribute]
    public class CarInfo
    {
        
        /// <summary>
        /// Times are kept as preformatted strings, so the class does no date parsing or formatting
        /// of its own.
        /// </summary>
        private string _carCode;
        
        private string _parkingArea;
        private string _parkingNo;
        private string _inTime;
        /// <summary>
        /// Money fields are plain ints with no unit conversion in this class.
        /// </summary>
        private int _chargeMoney;
        private int _paidMoney;
        private int _JMMoney;
        private string _payTime;
        private string _parkingSeconds;

        private string _carImage;

        [DataMember(Order = 0)]
        public string carCode
        {
            get { return _carCode; }
            set { _carCode = value; }
        }

        [DataMember(Order = 1)]
        public string parkingArea
        {
            get { return _parkingArea; }
            set { _parkingArea = value; }
        }

        [DataMember(Order = 2)]
        public string parkingNo
        {
            get { return _parkingNo; }
            set { _parkingNo = value; }
        }

        [DataMember(Order = 3)]
        public string inTime
        {
            get { return _inTime; }
            set { _inTime = value; }
        }


        [DataMember(Order = 4)]
        public int chargeMoney
        {
            get { return _chargeMoney; }
            set { _chargeMoney = value; }
        }

        [DataMember(Order = 5)]
        public int paidMoney
        {
            get { return _paidMoney; }
            set { _paidMoney = value; }
        }

        [DataMember(Order = 6)]
        public int JMMoney
        {
            get { return _JMMoney; }
            set { _JMMoney = value; }
        }

        [DataMember(Order = 7)]
        public string payTime
        {
            get { return _payTime; }
            set { _payTime = value; }
        }

        [DataMember(Order = 8)]
        public string parkingSeconds
        {
            get { return _parkingSeconds; }
            set { _parkingSeconds = value; }
        }

        [DataMember(Order = 9)]
        public string carImage
        {
            get { return _carImage; }
            set { _carImage = value; }
        }
    }

    [DataContractAttribute]
    public class ChargeCar
    {
        /// <summary>
        /// The money fields start at 0, so a ChargeCar built without setting them serializes zeros
        /// rather than omitting the amounts.
        /// </summary>
        private string _carCode ; 
        private int _chargeMoney = 0;
        private int _paidMoney = 0; 
        private int _JMMoney = 0;
        private string _payTime;
        [DataMember(Order = 0)]
        public string carCode
        {
            get { return _carCode; }
            set { _carCode = value; }
        }
        [DataMember(Order = 1)]
        public int chargeMoney
        {
            get { return _chargeMoney; }
            set { _chargeMoney = value; }
        }
        [DataMember(Order = 2)]
        public int paidMoney
        {
            get { return _paidMoney; }
            set { _paidMoney = value; }
        }
        /// <summary>
        /// Because this shares Order 2 with paidMoney, the serializer falls back to alphabetical
        /// order between the two.
        /// </summary>
        [DataMember(Order = 2)]
        public int JMMoney
        {
            get { return _JMMoney; }
            set { _JMMoney = value; }
        }
        [DataMember(Order = 3)]
        public string payTime
        {
            get { return _payTime; }
            set { _payTime = value; }
        }
    }

    


    //areaName":"A车位","totalNum":1000,"parkNum":500,"spareBerth":500
    [DataContractAttribute]
    public class AreaInfo
    {
        /// <summary>
        /// spareBerth is stored independently and is never derived from totalNum and parkNum here,
        /// so callers must keep the three consistent.
        /// </summary>
        private string _areaName;

        private int _totalNum;
        private int _parkNum;
        private int _spareBerth;

        [DataMember(Order = 0)]
        public string areaName
        {
            get { return _areaName; }
            set { _areaName = value; }
        }
        [DataMember(Order = 1)]
        public int totalNum
        {
            get { return _totalNum; }
            set { _totalNum = value; }
        }
        [DataMember(Order = 2)]
        public int parkNum
        {
            get { return _parkNum; } 
            set { _parkNum = value; }
        }
        /// <summary>
        /// Because this shares Order 2 with parkNum, the serializer orders the pair alphabetically.
        /// </summary>
        [DataMember(Order = 2)]
        public int spareBerth
        {
            get { return _spareBerth; }
            set { _spareBerth = value; }
        }
    }
}

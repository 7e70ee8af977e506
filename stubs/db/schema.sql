-- Stand-in schema of the host program's database: table names are the ACS_Parking.Model class names, columns their properties.
CREATE TABLE pi_package (ID INT AUTO_INCREMENT PRIMARY KEY, PackageName VARCHAR(100), AssemblyName VARCHAR(200), ClassName VARCHAR(200), `Key` VARCHAR(200));
CREATE TABLE pi_interface (ID INT AUTO_INCREMENT PRIMARY KEY, InterfaceName VARCHAR(100), AssemblyName VARCHAR(200), ClassName VARCHAR(200), ServiceIp VARCHAR(200), URL VARCHAR(200),
  Method VARCHAR(10), ContentType VARCHAR(100), Headers VARCHAR(500), TimeOut INT, PackageID INT, IsTrans TINYINT(1), Type INT, Enable TINYINT(1));
CREATE TABLE pi_parameter (ID INT AUTO_INCREMENT PRIMARY KEY, InterfaceID INT, Type INT, OldName VARCHAR(100), NewName VARCHAR(100), DataType VARCHAR(50),
  DataMode VARCHAR(500), DefaultValue VARCHAR(200), `Explain` VARCHAR(200));
CREATE TABLE pi_client (ID INT AUTO_INCREMENT PRIMARY KEY, ClientName VARCHAR(100), AssemblyName VARCHAR(200), ClassName VARCHAR(200), ServiceIp VARCHAR(200), URL VARCHAR(200),
  TimeOut INT NULL, Json VARCHAR(1000));
CREATE TABLE pb_local_info (ID INT AUTO_INCREMENT PRIMARY KEY, ItemKey VARCHAR(100) UNIQUE, ItemValue VARCHAR(500));
CREATE TABLE pb_operator (OperatorID INT AUTO_INCREMENT PRIMARY KEY, OperatorName VARCHAR(50), LoginAccounts VARCHAR(50), LoginPassword VARCHAR(100), RoleID INT, CreateDate DATETIME NULL);
CREATE TABLE pb_station (DeviceID INT AUTO_INCREMENT PRIMARY KEY, StationNo VARCHAR(50), StationDesc VARCHAR(100), SerialNumber VARCHAR(100));
CREATE TABLE pb_sysparam (ID INT PRIMARY KEY, ParamName VARCHAR(100), IntParam INT NULL);
CREATE TABLE tc_mobileinfo (ID INT AUTO_INCREMENT PRIMARY KEY, IsPrintBill INT NULL, IsSupportDiscount INT NULL, IsUseCard INT NULL, BillTitle VARCHAR(100), BillEnd VARCHAR(100),
  ChargeInfo VARCHAR(500), MainInfo VARCHAR(500));
CREATE TABLE tc_channel (ChannelID INT AUTO_INCREMENT PRIMARY KEY, ChannelName VARCHAR(50), InOrOut INT, ChargeRuleID INT, ParkingLotID INT);
CREATE TABLE tc_chargerule (ChargeRuleID INT AUTO_INCREMENT PRIMARY KEY, ChargeRuleName VARCHAR(100), UserType INT, ChargeNo INT, AllFilesName VARCHAR(500),
  UnitMoney DECIMAL(10,2), UnitMinutes INT, FreeMinutes INT);
CREATE TABLE tc_parkinglotinfo (RecordId INT AUTO_INCREMENT PRIMARY KEY, ParkingLotName VARCHAR(100), CountCw INT, StopCw INT, PrepCw INT, IsExternal INT);
CREATE TABLE tc_usercrdtm_in (ID INT AUTO_INCREMENT PRIMARY KEY, RecordID VARCHAR(50), CarCode VARCHAR(20), CarCode2 VARCHAR(20), Serial VARCHAR(50), Crdtm DATETIME,
  ChannelID INT, ParkingLotID INT, ChargeRuleID INT, ImagePath VARCHAR(500));
CREATE TABLE tc_usercrdtm (ID INT AUTO_INCREMENT PRIMARY KEY, RecordID VARCHAR(50), CarCode VARCHAR(20), Crdtm DATETIME, InOrOut INT, ChannelID INT, ParkingLotID INT,
  ChargeRuleID INT, Serial VARCHAR(50));
CREATE TABLE tc_chargerecordinfo (RecordId INT AUTO_INCREMENT PRIMARY KEY, GUID VARCHAR(50), CarCode VARCHAR(20), InTime DATETIME NULL, ChargeDate DATETIME,
  ReceivableAmount DECIMAL(10,2), RealChargeAmount DECIMAL(10,2), ReductionAmount DECIMAL(10,2), ReductionName VARCHAR(500), ChargeType INT, ChargeSource VARCHAR(50),
  AmountType VARCHAR(50), OperatorID INT, DeviceId INT, ChannelID INT, ParkingLotID INT, ChargeRuleID INT, StopTime VARCHAR(50), InvoiceStatus INT);
CREATE TABLE tc_Charge_JM (JMTypeId INT AUTO_INCREMENT PRIMARY KEY, JMTypeName VARCHAR(100), JMKind INT NULL, JMTime INT NULL, JMDiscount DECIMAL(10,2) NULL, JMMoney DECIMAL(10,2) NULL);
CREATE TABLE tc_usercarcodewhiteinfo (RecordID INT AUTO_INCREMENT PRIMARY KEY, CarCode VARCHAR(20), StartTime DATETIME, EndTime DATETIME, Type INT NULL, Remarks1 VARCHAR(500),
  UseCount INT, Flag INT, CreatePeople INT, CreateDate DATETIME NULL, UpdatePeople INT, UpdateDate DATETIME NULL, EventTime DATETIME NULL, isDelete INT NULL);
CREATE TABLE tc_appointment (ID INT AUTO_INCREMENT PRIMARY KEY, CarCode VARCHAR(20), BeginTime DATETIME, EndTime DATETIME, Fee DECIMAL(10,2), Flag INT, AddTime DATETIME, Remark1 VARCHAR(500));
CREATE TABLE tc_userinfo (UserID INT AUTO_INCREMENT PRIMARY KEY, CarCode VARCHAR(20), ChargeRuleID INT, Bgndt DATETIME, Enddt DATETIME);
CREATE TABLE tc_notuploadinterfacerecords (RecordID INT AUTO_INCREMENT PRIMARY KEY, SerialData TEXT, AddDate DATETIME);
CREATE TABLE view_camerabychannel (ID INT AUTO_INCREMENT PRIMARY KEY, ChannelID INT, CameraType INT);

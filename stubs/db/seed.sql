-- Stand-in seed rows of the host program's database: one parking lot with an in and an out channel, a terminal, an operator,
-- the charge rules, discount rules, device info, system parameter 35, and the interface configuration of the database mode
-- (the same as src/XmlConfig.xml and src/LocalUpLoadExtendConfigXml.xml).
INSERT INTO tc_parkinglotinfo (RecordId, ParkingLotName, CountCw, StopCw, PrepCw, IsExternal) VALUES (1, '外场', 100, 0, 100, 1);
INSERT INTO tc_chargerule (ChargeRuleID, ChargeRuleName, UserType, ChargeNo, AllFilesName, UnitMoney, UnitMinutes, FreeMinutes) VALUES
  (1, '临时车收费', 1, 10001, '', 5.00, 60, 15),
  (2, '月租车', 2, 10003, '月租|300,1,0,1|ChargeRuleType', 0, 0, 0);
INSERT INTO tc_channel (ChannelID, ChannelName, InOrOut, ChargeRuleID, ParkingLotID) VALUES (1, '东门入口', 0, 1, 1), (2, '东门出口', 1, 1, 1);
INSERT INTO view_camerabychannel (ChannelID, CameraType) VALUES (1, 1), (2, 0);
INSERT INTO pb_station (DeviceID, StationNo, StationDesc, SerialNumber) VALUES (1, 'T001', '自助缴费终端', 'SN0001');
INSERT INTO pb_operator (OperatorID, OperatorName, LoginAccounts, LoginPassword, RoleID, CreateDate) VALUES (1, '管理员', 'admin', '123456', 1, '2024-01-01 08:00:00');
INSERT INTO tc_mobileinfo (ID, IsPrintBill, IsSupportDiscount, IsUseCard, BillTitle, BillEnd, ChargeInfo, MainInfo) VALUES
  (1, 1, 1, 0, '停车缴费凭据', '谢谢惠顾', '15分钟内免费，每小时5元', '欢迎光临');
INSERT INTO pb_sysparam (ID, ParamName, IntParam) VALUES (35, '车位监视模式', 1);
INSERT INTO tc_Charge_JM (JMTypeId, JMTypeName, JMKind, JMTime, JMDiscount, JMMoney) VALUES
  (1, '减免60分钟', 2, 60, NULL, NULL), (2, '八折优惠', 3, NULL, 8, NULL), (3, '减免2元', 4, NULL, NULL, 2.00);

INSERT INTO pi_package (ID, PackageName, AssemblyName, ClassName, `Key`) VALUES
  (1, '不打包', 'RFInterfaceLib.dll', 'RFInterfaceLib.Packages.NoPackage', ''),
  (2, 'AES加密', 'RFInterfaceLib.dll', 'RFInterfaceLib.Packages.AESHexPackage', 'MTIzNDU2Nzg5MGFiY2RlZg=='),
  (3, '时间戳签名校验', 'RFInterfaceLib.dll', 'RFInterfaceLib.Packages.TimestrampPackage', 'rfkey'),
  (4, '时间戳签名', 'RFInterfaceLib.dll', 'RFInterfaceLib.Packages.TimestrampPackageClient', 'rfkey');
INSERT INTO pi_interface (InterfaceName, AssemblyName, ClassName, ServiceIp, URL, Method, ContentType, TimeOut, PackageID, IsTrans, Type, Enable)
SELECT n, 'RFInterfaceLib.dll', CONCAT('RFInterfaceLib.Services.', n, 'Service'), 'http://127.0.0.1:8700', CONCAT('/', n, '/'), 'POST', 'application/json', 10000, 1, 0, 1, 1
FROM (SELECT 'Login' n UNION ALL SELECT 'GetServerTime' UNION ALL SELECT 'DownLoadInfo' UNION ALL SELECT 'GetChannelInfo' UNION ALL SELECT 'GetOperatorList'
  UNION ALL SELECT 'GetDiscountRuleInfo' UNION ALL SELECT 'GetChargeRuleList' UNION ALL SELECT 'GetSystemParamInfo' UNION ALL SELECT 'GetParkingLotInfo'
  UNION ALL SELECT 'GetCarCodes' UNION ALL SELECT 'AddCardInRecord' UNION ALL SELECT 'GetCarInfo' UNION ALL SELECT 'GetDiscountMoney' UNION ALL SELECT 'AddChargeInfo'
  UNION ALL SELECT 'GetTempTotalMoney' UNION ALL SELECT 'AddReservation' UNION ALL SELECT 'EditBlackOrWhiteCar' UNION ALL SELECT 'GetBlackOrWhiteCar'
  UNION ALL SELECT 'GetLongUserInfo' UNION ALL SELECT 'RenewalLongUser' UNION ALL SELECT 'GetGateControlInfo' UNION ALL SELECT 'LocalDataTrans') t;
INSERT INTO pi_interface (InterfaceName, AssemblyName, ClassName, ServiceIp, URL, Method, ContentType, TimeOut, PackageID, IsTrans, Type, Enable)
SELECT n, '', n, 'http://127.0.0.1:8800', CONCAT('/', n), 'POST', 'application/json', 10000, 4, 0, 0, 1
FROM (SELECT 'ChargeRecords' n UNION ALL SELECT 'BerthNumber' UNION ALL SELECT 'ReSend' UNION ALL SELECT 'Reconciliation' UNION ALL SELECT 'InOutRecords'
  UNION ALL SELECT 'BeforeIn' UNION ALL SELECT 'AfterIn' UNION ALL SELECT 'BeforeOut' UNION ALL SELECT 'AfterOut' UNION ALL SELECT 'Trigger') t;
INSERT INTO pi_client (ClientName, AssemblyName, ClassName, ServiceIp, URL, TimeOut, Json) VALUES
  ('RFInterfaceLib.LocalExtend', 'RFInterfaceLib.dll', 'RFInterfaceLib.LocalExtend.LocalUpLoadExtendClass', 'http://127.0.0.1:8700', '/LocalDataTrans/', 5000,
   '{"BeforeIn":1,"AfterIn":1,"BeforeOut":1,"AfterOut":1,"Trigger":1}');

-- 药店管理系统报表所用的数据库结构。日期以文本 'yyyy-MM-dd HH:mm:ss' 存放。

-- 基础资料：MdsType X 药品、Z 中药、C 收款；NodeType FL 分类、DW 单位、SC 生产厂家、GY 供货单位、CD 产地、JX 剂型、JS 结算方式
CREATE TABLE BaseInfo (MdsType TEXT, NodeType TEXT, Code TEXT, Name TEXT);

-- 药品进货计划
CREATE TABLE InterPlan (InDate DATETIME, Name TEXT, Price DOUBLE, [Count] INTEGER, LicenseTitle TEXT, Standards TEXT,
    TypeCode TEXT, UnitCode TEXT, ProductionFactoryCode TEXT, SupplyFactoryCode TEXT);

-- 中药进货计划
CREATE TABLE InterChsPlan (InDate DATETIME, Name TEXT, Price DOUBLE, [Count] INTEGER, Standards TEXT,
    TypeCode TEXT, UnitCode TEXT, ProductionAreaCode TEXT, SupplyFactoryCode TEXT);

-- 药品库存
CREATE TABLE MdcRoom (BarCode TEXT, Name TEXT, ChsCode TEXT, TypeCode TEXT, UnitCode TEXT, DrugFormCode TEXT,
    ProductionFactoryCode TEXT, LicenseTitle TEXT, Standards TEXT, IsUnSell BIT);

-- 药品库存批次
CREATE TABLE MdcBatch (BarCode TEXT, InStorageDate DATETIME, BatchNumber TEXT, ProductionDate DATETIME, EffectiveDate DATETIME,
    SupplyFactoryCode TEXT, InPrice DOUBLE, OutPrice DOUBLE, InCount INTEGER, [Count] INTEGER);

-- 中药库存
CREATE TABLE MdcChsRoom (ID TEXT, Name TEXT, ChsCode TEXT, TypeCode TEXT, UnitCode TEXT, ProductionAreaCode TEXT,
    Standards TEXT, MinStorage INTEGER, MaxStorage INTEGER, IsUnSell BIT);

-- 中药库存批次
CREATE TABLE MdcChsBatch (ID TEXT, InStorageDate DATETIME, SupplyFactoryCode TEXT, PriceCode TEXT,
    InPrice DOUBLE, OutPrice DOUBLE, InCount INTEGER, [Count] INTEGER);

-- 消费单：ID 以 X 起为药品销售、Z 起为中药销售、P 起为盘点
CREATE TABLE Consumption (ID TEXT, Worker TEXT, PayDate DATETIME);

-- 消费单的收款
CREATE TABLE ConsumptionPay (ConsumptionID TEXT, PayWay TEXT);

-- 药品零售明细
CREATE TABLE Retail (ConsumptionID TEXT, BarCode TEXT, InStorageDate DATETIME, RetailDate DATETIME, UnitCode TEXT,
    InPrice DOUBLE, OutPrice DOUBLE, Discount DOUBLE, [Count] INTEGER);

-- 中药零售明细
CREATE TABLE RetailChs (ConsumptionID TEXT, ChsMdcID TEXT, InStorageDate DATETIME, RetailDate DATETIME, UnitCode TEXT,
    InPrice DOUBLE, OutPrice DOUBLE, Discount DOUBLE, [Count] INTEGER, Amount INTEGER);

-- 药品出库
CREATE TABLE OutMdcStorage (BarCode TEXT, OutPrice DOUBLE, SellCount INTEGER);

-- 中药出库
CREATE TABLE OutMdcChsStorage (ChsMdcID TEXT, OutPrice DOUBLE, SellCount INTEGER);

-- 药品入库记录
CREATE TABLE InStorageHistory (BarCode TEXT, InStorageDate DATETIME, Name TEXT, UnitCode TEXT, ProductionFactoryCode TEXT,
    SupplyFactoryCode TEXT, LicenseTitle TEXT, BatchNumber TEXT, Standards TEXT, EffectiveDate DATETIME, Price DOUBLE, [Count] INTEGER);

-- 中药入库记录
CREATE TABLE InChsStorageHistory (ChsMdcID TEXT, InStorageDate DATETIME, Name TEXT, Standards TEXT, UnitCode TEXT, ProductionAreaCode TEXT);

-- 交班销售明细的临时表
CREATE TABLE WorkOverReport (MdcType TEXT, MdcID TEXT, Name TEXT, Standards TEXT, Unit TEXT, ProductionFactory TEXT,
    Worker TEXT, PayWayName TEXT, OutPrice DOUBLE, Discont DOUBLE, [Count] INTEGER, Amount INTEGER);

-- 处方药销售登记
CREATE TABLE RegisterPrescribe (ConsumptionID TEXT, Name TEXT, Sex BIT);

-- 会员卡：CardState 1 挂失、2 注销
CREATE TABLE MemberCard (ID TEXT, Name TEXT, IdentityCard TEXT, Sex BIT, Birthday DATETIME, CardState INTEGER, Telephone TEXT,
    Mobilephone TEXT, Address TEXT, IsEffective BIT, Cash DOUBLE, Fraction INTEGER, Discount DOUBLE, Remarks TEXT);

-- 会员充值：Worker 为 C 加用户编号
CREATE TABLE MemberFillCash (IdentityCard TEXT, Cash DOUBLE, FillDate DATETIME, Worker TEXT);

-- 会员消费单
CREATE TABLE MemberConsumption (ConsumptionID TEXT, IdentityCard TEXT, CardID TEXT);

-- 会员消费明细的临时表
CREATE TABLE MemberConsumptionReport (MdcType TEXT, ConsumptionID TEXT, ID TEXT, RetailDate DATETIME, Name TEXT,
    ProductionFactoryName TEXT, Unit TEXT, OutPrice DOUBLE, Discount DOUBLE, [Count] INTEGER);

-- 药品养护记录
CREATE TABLE MdcMaintenance (BarCode TEXT, InStorageDate DATETIME, BatchNumber TEXT, MaintenanceDate DATETIME,
    MaintenancePerson TEXT, MaintenanceCount INTEGER, MaintenanceInfo TEXT, [Memo] TEXT);

-- 中药养护记录
CREATE TABLE MdcChsMaintenance (ChsMdcID TEXT, InStorageDate DATETIME, MaintenanceDate DATETIME,
    MaintenancePerson TEXT, MaintenanceCount INTEGER, MaintenanceInfo TEXT, [Memo] TEXT);

-- 药品价格牌，由调用方填写
CREATE TABLE MdcPriceTag (Name TEXT, Standards TEXT, Unit TEXT, ProductionFactory TEXT, Price DOUBLE);

-- 中药价格牌，由调用方填写
CREATE TABLE MdcChsPriceTag (Name TEXT, Standards TEXT, Unit TEXT, ProductionArea TEXT, Price DOUBLE);

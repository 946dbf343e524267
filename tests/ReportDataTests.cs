/*
 * Checks each ReportTemplate report against rows inserted for that test. Each test fills tables
 * with Insert, calls one report method with A4 paper, then reads the shown grid through Grid, Cell
 * and Column, and the header text through Information. Expected values are computed from the
 * inserted rows, so changing a row changes the expected figure. ConnectReports instead loads a
 * template and checks the logon information applied to its table. Tests that assign UserLogin or
 * DataBaseInfo change static state that stays set for later tests in the same process.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CalmeVik.GBMMS.Common;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Xunit;

namespace CalmeVik.GBMMS.Windows.Report.Tests
{
    /// <summary>
    /// 每个报表一个测试：报表显示其查询由测试数据算出的值
    /// </summary>
    public class ReportDataTests : ReportTest
    {
        /// <summary>
        /// 药品进货计划：代码取药品字典的名称，Paying = Price × Count
        /// </summary>
        [Fact]
        public void InterPlanReport()
        {
            Insert("BaseInfo", "X", "FL", "01", "抗生素");
            // Same code 01 under kind Z; the expected Type 抗生素 shows that the drug plan reads the
            // X dictionary.
            Insert("BaseInfo", "Z", "FL", "01", "补益药");
            Insert("BaseInfo", "X", "DW", "02", "盒");
            Insert("InterPlan(Name, Price, [Count], TypeCode, UnitCode)", "阿莫西林", 2.5, 4, "01", "02");
            ReportTemplate.InterPlanReport(GBMMS_PaperSize.A4);
            DataGridView grid = Grid();
            // Paying is Price × Count: 2.5 × 4 = 10, shown without trailing decimals.
            Assert.Equal("10", Cell(grid, 0, "Paying"));
            Assert.Equal("抗生素", Cell(grid, 0, "Type"));
            Assert.Equal("盒", Cell(grid, 0, "Unit"));
            Assert.Contains("ReportTitle: 药品进货计划清单", Information);
            Assert.Contains("Company: 测试药店", Information);
        }

        /// <summary>
        /// 中药进货计划：中药字典的产地
        /// </summary>
        [Fact]
        public void InterChsPlanReport()
        {
            Insert("BaseInfo", "X", "CD", "01", "广东");
            // Both dictionaries hold area 01; expecting 甘肃 means the Chinese-medicine plan reads
            // kind Z, unlike the drug plan.
            Insert("BaseInfo", "Z", "CD", "01", "甘肃");
            Insert("InterChsPlan(Name, Price, [Count], ProductionAreaCode)", "当归", 8, 3, "01");
            ReportTemplate.InterChsPlanReport(GBMMS_PaperSize.A4);
            DataGridView grid = Grid();
            Assert.Equal("甘肃", Cell(grid, 0, "ProductionArea"));
            // Paying is 8 × 3 = 24.
            Assert.Equal("24", Cell(grid, 0, "Paying"));
        }

        /// <summary>
        /// 药品库存：最近批次的价格、有效期与供货单位，批次合计，不含停售药品
        /// </summary>
        [Fact]
        public void MdcRoomReport()
        {
            Insert("BaseInfo", "X", "GY", "G1", "甲公司");
            Insert("BaseInfo", "X", "GY", "G2", "乙公司");
            Insert("MdcRoom(BarCode, Name, IsUnSell)", "690001", "阿莫西林", 0);
            // IsUnSell 1 marks this drug, so its batch must produce no row, and Column then holds
            // only 690001.
            Insert("MdcRoom(BarCode, Name, IsUnSell)", "690002", "停售药", 1);
            // The later batch is inserted first, so picking the latest batch must follow
            // InStorageDate rather than row order.
            Insert("MdcBatch(BarCode, InStorageDate, InPrice, [Count], SupplyFactoryCode, EffectiveDate)", "690001", "2026-12-01 00:00:00", 3, 4, "G2", "2027-12-01 00:00:00");
            Insert("MdcBatch(BarCode, InStorageDate, InPrice, [Count], SupplyFactoryCode, EffectiveDate)", "690001", "2026-11-01 00:00:00", 2.5, 10, "G1", "2027-11-01 00:00:00");
            Insert("MdcBatch(BarCode, InStorageDate, InPrice, [Count])", "690002", "2026-11-01 00:00:00", 1, 5);
            ReportTemplate.MdcRoomReport(GBMMS_PaperSize.A4);
            DataGridView grid = Grid();
            Assert.Equal(new[] { "690001" }, Column(grid, "BarCode"));
            // COUNT sums both batches: 4 + 10 = 14.
            Assert.Equal("14", Cell(grid, 0, "COUNT"));
            // Cost sums price × count per batch: 3 × 4 + 2.5 × 10 = 12 + 25 = 37.
            Assert.Equal("37", Cell(grid, 0, "Cost"));
            Assert.Equal("3", Cell(grid, 0, "InPrice"));
            // The latest batch's EffectiveDate is stored at midnight and shown as the date alone,
            // without a time part.
            Assert.Equal("2027-12-01", Cell(grid, 0, "EffectiveDate"));
            // Supplier code G2 of the latest batch resolves to its GY dictionary name.
            Assert.Equal("乙公司", Cell(grid, 0, "SupplyFactory"));
        }

        /// <summary>
        /// 中药库存：最近批次的进价，批次合计
        /// </summary>
        [Fact]
        public void MdcChsRoomReport()
        {
            Insert("MdcChsRoom(ID, Name, IsUnSell)", "Z01", "当归", 0);
            Insert("MdcChsBatch(ID, InStorageDate, InPrice, [Count])", "Z01", "2026-11-01 00:00:00", 2.5, 10);
            // Here the batches arrive oldest first, the reverse of MdcRoomReport. The totals are
            // the same 14 and 37, and InPrice 3 comes from the newer batch.
            Insert("MdcChsBatch(ID, InStorageDate, InPrice, [Count])", "Z01", "2026-12-01 00:00:00", 3, 4);
            ReportTemplate.MdcChsRoomReport(GBMMS_PaperSize.A4);
            DataGridView grid = Grid();
            Assert.Equal("14", Cell(grid, 0, "COUNT"));
            Assert.Equal("37", Cell(grid, 0, "Cost"));
            Assert.Equal("3", Cell(grid, 0, "InPrice"));
        }

        /// <summary>
        /// 药品盘点明细：盘点消费的数量与金额取反
        /// </summary>
        [Fact]
        public void CheckMdcStorageReport()
        {
            Insert("MdcRoom(BarCode, Name, IsUnSell)", "690001", "阿莫西林", 0);
            Insert("Consumption(ID, Worker)", "P001", "李四");
            Insert("Retail(ConsumptionID, BarCode, RetailDate, InPrice, OutPrice, [Count])", "P001", "690001", "2026-12-10 00:00:00", 2.5, 4, 3);
            // The retail row falls between the two dates, so it is the one counted.
            ReportTemplate.CheckMdcStorageReport(GBMMS_PaperSize.A4, new DateTime(2026, 12, 1), new DateTime(2026, 12, 31));
            DataGridView grid = Grid();
            // Check values are the negated sale: count −3, in price −(2.5 × 3) = −7.5, out price
            // −(4 × 3) = −12.
            Assert.Equal("-3", Cell(grid, 0, "CheckCount"));
            Assert.Equal("-7.5", Cell(grid, 0, "CheckInPrice"));
            Assert.Equal("-12", Cell(grid, 0, "CheckOutPrice"));
            // Worker comes from the Consumption row whose ID matches the retail row's
            // ConsumptionID.
            Assert.Equal("李四", Cell(grid, 0, "Worker"));
            // The start date parameter is expected in the yyyy年MM月dd日 pattern.
            Assert.Contains("@StartDate: 2026年12月01日", Information);
        }

        /// <summary>
        /// 中药盘点明细
        /// </summary>
        [Fact]
        public void CheckMdcChsStorageReport()
        {
            Insert("MdcChsRoom(ID, Name, IsUnSell)", "Z01", "当归", 0);
            Insert("Consumption(ID, Worker)", "P001", "李四");
            Insert("RetailChs(ConsumptionID, ChsMdcID, RetailDate, InPrice, OutPrice, [Count])", "P001", "Z01", "2026-12-10 00:00:00", 2, 5, 3);
            ReportTemplate.CheckMdcChsStorageReport(GBMMS_PaperSize.A4, new DateTime(2026, 12, 1), new DateTime(2026, 12, 31));
            DataGridView grid = Grid();
            // With in price 2, out price 5 and count 3: −3, −(2 × 3) = −6, −(5 × 3) = −15.
            Assert.Equal("-3", Cell(grid, 0, "CheckCount"));
            Assert.Equal("-6", Cell(grid, 0, "CheckInPrice"));
            Assert.Equal("-15", Cell(grid, 0, "CheckOutPrice"));
        }

        /// <summary>
        /// 药品出库：最早批次的进价，Pay = OutPrice × SellCount
        /// </summary>
        [Fact]
        public void OutMdcStorageReport()
        {
            Insert("MdcRoom(BarCode, Name, IsUnSell)", "690001", "阿莫西林", 0);
            Insert("MdcBatch(BarCode, InStorageDate, InPrice, [Count])", "690001", "2026-12-01 00:00:00", 3, 4);
            Insert("MdcBatch(BarCode, InStorageDate, InPrice, [Count])", "690001", "2026-11-01 00:00:00", 2.5, 10);
            // The last two values are the out price 5 and the sold count 3, giving Pay 5 × 3 = 15.
            Insert("OutMdcStorage", "690001", 5, 3);
            ReportTemplate.OutMdcStorageReport(GBMMS_PaperSize.A4, "690001", "药品报损", "第一分店");
            DataGridView grid = Grid();
            Assert.Equal("15", Cell(grid, 0, "Pay"));
            // InPrice 2.5 belongs to the earlier batch, which is inserted second. Outgoing stock
            // is priced from the earliest batch, the opposite of the stock report.
            Assert.Equal("2.5", Cell(grid, 0, "InPrice"));
            // OutType and ConnectShop are the last two method arguments, passed through as report
            // parameters.
            Assert.Contains("OutType: 药品报损", Information);
            Assert.Contains("ConnectShop: 第一分店", Information);
        }

        /// <summary>
        /// 中药出库
        /// </summary>
        [Fact]
        public void OutMdcChsStorageReport()
        {
            Insert("MdcChsRoom(ID, Name, IsUnSell)", "Z01", "当归", 0);
            Insert("OutMdcChsStorage", "Z01", 6, 2);
            ReportTemplate.OutMdcChsStorageReport(GBMMS_PaperSize.A4, "Z01", "盘点出库", "第一分店");
            DataGridView grid = Grid();
            // Pay is 6 × 2 = 12, and Name comes from MdcChsRoom through the ID Z01.
            Assert.Equal("12", Cell(grid, 0, "Pay"));
            Assert.Equal("当归", Cell(grid, 0, "Name"));
        }

        /// <summary>
        /// 购销存登记卡：该条码每次入库一行，售出数只计 CX 与 X 消费
        /// </summary>
        [Fact]
        public void InOutStorageReport()
        {
            Insert("InStorageHistory(BarCode, InStorageDate, Name, Price, [Count])", "690001", "2026-11-01 00:00:00", "阿莫西林", 2.5, 10);
            // A different bar code, which must not appear since the report is for 690001 alone.
            Insert("InStorageHistory(BarCode, InStorageDate, Name, Price, [Count])", "690002", "2026-11-01 00:00:00", "布洛芬", 3, 20);
            Insert("Retail(ConsumptionID, BarCode, InStorageDate, OutPrice, [Count])", "CX01", "690001", "2026-11-01 00:00:00", 4, 2);
            Insert("Retail(ConsumptionID, BarCode, InStorageDate, OutPrice, [Count])", "X02", "690001", "2026-11-01 00:00:00", 5, 3);
            // Only CX and X consumptions count as sold, so this P03 row is left out and SellCount
            // is 2 + 3 = 5.
            Insert("Retail(ConsumptionID, BarCode, InStorageDate, OutPrice, [Count])", "P03", "690001", "2026-11-01 00:00:00", 6, 1);
            ReportTemplate.InOutStorageReport(GBMMS_PaperSize.A4, "690001");
            DataGridView grid = Grid();
            Assert.Equal(new[] { "阿莫西林" }, Column(grid, "Name"));
            Assert.Equal("5", Cell(grid, 0, "SellCount"));
            // OutPrice is expected as 5, the X02 row's price, not the CX01 row's 4.
            Assert.Equal("5", Cell(grid, 0, "OutPrice"));
            Assert.Equal("10", Cell(grid, 0, "InCount"));
            // YearStr is the year of InStorageDate as text.
            Assert.Equal("2026", Cell(grid, 0, "YearStr"));
        }

        /// <summary>
        /// 交班销售明细：当天该人员的药品与中药销售，RealPay 按折扣计，临时表随后清空
        /// </summary>
        [Fact]
        public void WorkOverReport()
        {
            Insert("BaseInfo", "C", "JS", "1", "现金");
            // Only the named worker's consumptions on the given day count; X002 belongs to another
            // worker and drops out.
            Insert("Consumption", "X001", "李四", "2026-12-10 00:00:00");
            Insert("Consumption", "X002", "王五", "2026-12-10 00:00:00");
            Insert("Consumption", "Z001", "李四", "2026-12-10 00:00:00");
            // Pay way code 1 resolves through the C-kind JS dictionary to the PayWayName of the
            // first row.
            Insert("ConsumptionPay", "X001", "1");
            Insert("InStorageHistory(BarCode, InStorageDate, Name)", "690001", "2026-11-01 00:00:00", "阿莫西林");
            // RealPay applies Discount as a percentage: 15 × 2 × 90 / 100 = 27.
            Insert("Retail(ConsumptionID, BarCode, InStorageDate, Discount, OutPrice, [Count])", "X001", "690001", "2026-11-01 00:00:00", 90, 15, 2);
            Insert("Retail(ConsumptionID, BarCode, InStorageDate, Discount, OutPrice, [Count])", "X002", "690001", "2026-11-01 00:00:00", 100, 15, 1);
            Insert("InChsStorageHistory(ChsMdcID, InStorageDate, Name)", "Z01", "2026-11-01 00:00:00", "当归");
            // For the Chinese-medicine row RealPay is 2 × 3 × 100 / 100 = 6, and its Amount 5 is
            // shown as inserted.
            Insert("RetailChs(ConsumptionID, ChsMdcID, InStorageDate, Discount, OutPrice, [Count], Amount)", "Z001", "Z01", "2026-11-01 00:00:00", 100, 2, 3, 5);
            ReportTemplate.WorkOverReport(GBMMS_PaperSize.A4, new DateTime(2026, 12, 10), "李四");
            DataGridView grid = Grid();
            Assert.Equal(new[] { "阿莫西林", "当归" }, Column(grid, "Name"));
            Assert.Equal(new[] { "27", "6" }, Column(grid, "RealPay"));
            // The drug row, with no Amount inserted, is expected to show 1.
            Assert.Equal(new[] { "1", "5" }, Column(grid, "Amount"));
            Assert.Equal("现金", Cell(grid, 0, "PayWayName"));
            // The report fills a WorkOverReport table and must leave it empty afterwards; Execute
            // returns count(*) as a long, hence 0L.
            Assert.Equal(0L, Execute("select count(*) from WorkOverReport"));
        }

        /// <summary>
        /// 处方药登记：该批次的登记销售，Sex 为真印“女”
        /// </summary>
        [Fact]
        public void RegisterMdcBatchPrescribe()
        {
            Insert("InStorageHistory(BarCode, InStorageDate, Name, BatchNumber)", "690001", "2026-11-01 00:00:00", "阿莫西林", "B1");
            Insert("Retail(ConsumptionID, BarCode, InStorageDate)", "X001", "690001", "2026-11-01 00:00:00");
            // This sale is from a batch with another InStorageDate, so its registration is
            // excluded from the batch given to the method.
            Insert("Retail(ConsumptionID, BarCode, InStorageDate)", "X002", "690001", "2026-12-01 00:00:00");
            // The third value maps to Sex; in this report 1 prints 女.
            Insert("RegisterPrescribe", "X001", "赵六", 1);
            Insert("RegisterPrescribe", "X002", "孙七", 0);
            ReportTemplate.RegisterMdcBatchPrescribe(GBMMS_PaperSize.A4, "690001", new DateTime(2026, 11, 1));
            DataGridView grid = Grid();
            Assert.Equal(new[] { "赵六" }, Column(grid, "Name"));
            Assert.Equal("女", Cell(grid, 0, "Sex"));
            Assert.Equal("B1", Cell(grid, 0, "BatchNumber"));
        }

        /// <summary>
        /// 会员充值记录：登录用户当天的充值
        /// </summary>
        [Fact]
        public void MemberFillCashReport()
        {
            UserLogin.UserID = "001";
            UserLogin.UserName = "张三";
            // CardState 1 prints 挂失, and Sex 0 prints 女 in this report, the reverse of the Sex
            // mapping in the prescription register.
            Insert("MemberCard(ID, Name, IdentityCard, Sex, CardState, Birthday)", "M1", "钱七", "110", 0, 1, "1753-01-01 00:00:00");
            Insert("MemberFillCash", "110", 100, "2026-12-10 09:30:00", "C001");
            Insert("MemberFillCash", "110", 200, "2026-12-10 10:00:00", "C002");
            // Of the three fills only the first is expected: the second has another worker code
            // and the third another day.
            Insert("MemberFillCash", "110", 300, "2026-12-11 09:30:00", "C001");
            ReportTemplate.MemberFillCashReport(GBMMS_PaperSize.A4, new DateTime(2026, 12, 10));
            DataGridView grid = Grid();
            Assert.Equal(new[] { "100" }, Column(grid, "FillCash"));
            Assert.Equal("挂失", Cell(grid, 0, "Card_State"));
            Assert.Equal("女", Cell(grid, 0, "Sex"));
            // The Birthday stored on the card prints as empty text.
            Assert.Equal("", Cell(grid, 0, "Birthday"));
            // The worker parameter takes the UserLogin.UserName set above.
            Assert.Contains("worker: 张三", Information);
        }

        /// <summary>
        /// 药品养护记录：无批次的药品数量为 0
        /// </summary>
        [Fact]
        public void MdcMaintenanceReport()
        {
            Insert("MdcRoom(BarCode, Name, TypeCode, IsUnSell)", "690001", "阿莫西林", "01", 0);
            Insert("MdcRoom(BarCode, Name, TypeCode, IsUnSell)", "690002", "布洛芬", "02", 0);
            Insert("MdcBatch(BarCode, InStorageDate, [Count])", "690001", "2026-11-01 00:00:00", 10);
            // Both batches of 690001 sum to 10 + 4 = 14; 690002 has no batch and must still
            // appear, with Count 0.
            Insert("MdcBatch(BarCode, InStorageDate, [Count])", "690001", "2026-12-01 00:00:00", 4);
            Insert("MdcMaintenance(BarCode, MaintenanceDate, MaintenancePerson)", "690001", "2026-12-05 00:00:00", "孙八");
            Insert("MdcMaintenance(BarCode, MaintenanceDate, MaintenancePerson)", "690002", "2026-12-06 00:00:00", "孙八");
            ReportTemplate.MdcMaintenanceReport(GBMMS_PaperSize.A4, new DateTime(2026, 12, 1), new DateTime(2026, 12, 31));
            DataGridView grid = Grid();
            Assert.Equal(new[] { "14", "0" }, Column(grid, "Count"));
            Assert.Equal("孙八", Cell(grid, 0, "MaintenancePerson"));
        }

        /// <summary>
        /// 中药养护记录：最近批次的售价与价格代码
        /// </summary>
        [Fact]
        public void MdcChsMaintenanceReport()
        {
            Insert("MdcChsRoom(ID, Name, IsUnSell)", "Z01", "当归", 0);
            // A single batch supplies OutPrice 2, PriceCode P1 and Count 100 for the latest-batch
            // columns.
            Insert("MdcChsBatch(ID, InStorageDate, OutPrice, PriceCode, [Count])", "Z01", "2026-11-01 00:00:00", 2, "P1", 100);
            Insert("MdcChsMaintenance(ChsMdcID, MaintenanceDate, MaintenancePerson)", "Z01", "2026-12-05 00:00:00", "孙八");
            ReportTemplate.MdcChsMaintenanceReport(GBMMS_PaperSize.A4, new DateTime(2026, 12, 1), new DateTime(2026, 12, 31));
            DataGridView grid = Grid();
            Assert.Equal("100", Cell(grid, 0, "Count"));
            Assert.Equal("P1", Cell(grid, 0, "PriceCode"));
            Assert.Equal("2", Cell(grid, 0, "OutPrice"));
        }

        /// <summary>
        /// 会员消费明细：只有该卡的消费，RealPay 按折扣计
        /// </summary>
        [Fact]
        public void MemberConsumptionReport()
        {
            Insert("MdcRoom(BarCode, Name)", "690001", "阿莫西林");
            Insert("MemberConsumption", "X001", "110", "M1");
            // A consumption on another card, excluded by the card arguments.
            Insert("MemberConsumption", "X002", "120", "M2");
            Insert("Retail(ConsumptionID, BarCode, RetailDate, Discount, OutPrice, [Count])", "X001", "690001", "2026-12-10 00:00:00", 80, 10, 5);
            Insert("Retail(ConsumptionID, BarCode, RetailDate, Discount, OutPrice, [Count])", "X002", "690001", "2026-12-10 00:00:00", 100, 10, 1);
            ReportTemplate.MemberConsumptionReport(GBMMS_PaperSize.A4, new DateTime(2026, 12, 1), new DateTime(2026, 12, 31), "钱七", "110", "M1");
            DataGridView grid = Grid();
            // RealPay is 10 × 5 × 80 / 100 = 40.
            Assert.Equal(new[] { "40" }, Column(grid, "RealPay"));
            Assert.Equal("阿莫西林", Cell(grid, 0, "Name"));
            // The MemberConsumptionReport work table must be empty after the call.
            Assert.Equal(0L, Execute("select count(*) from MemberConsumptionReport"));
        }

        /// <summary>
        /// 药品价格牌：样式二用 MdcPriceTagReport_1.rpt
        /// </summary>
        [Fact]
        public void MdcPriceTagReport()
        {
            Insert("MdcPriceTag", "阿莫西林", "0.25g", "盒", "甲厂", 12.5);
            // Style 样式二 selects MdcPriceTagReport_1.rpt in the PriceTag folder; the
            // Chinese-medicine test has 样式四 selecting _3.
            ReportTemplate.MdcPriceTagReport(GBMMS_PaperSize.A4, "药品价格牌", "样式二");
            Assert.Equal("12.5", Cell(Grid(), 0, "Price"));
            Assert.Contains("PriceTag\\MdcPriceTagReport_1.rpt", Information);
            Assert.Contains("ReportTitle: 药品价格牌", Information);
        }

        /// <summary>
        /// 中药价格牌：样式四用 MdcChsPriceTagReport_3.rpt
        /// </summary>
        [Fact]
        public void MdcChsPriceTagReport()
        {
            Insert("MdcChsPriceTag", "当归", "片", "克", "甘肃", 0.3);
            ReportTemplate.MdcChsPriceTagReport(GBMMS_PaperSize.A4, "中药价格牌", "样式四");
            Assert.Equal("甘肃", Cell(Grid(), 0, "ProductionArea"));
            Assert.Contains("PriceTag\\MdcChsPriceTagReport_3.rpt", Information);
        }

        /// <summary>
        /// 连接报表：数据库连接信息应用到文档的每个表
        /// </summary>
        [Fact]
        public void ConnectReports()
        {
            // These static assignments persist after the test. Server keeps its configured value
            // and is compared as is.
            DataBaseInfo.Database = "GBMMS";
            DataBaseInfo.User = "Admin";
            DataBaseInfo.Password = "secret";
            ReportDocument document = new ReportDocument();
            // Load throws FileNotFoundException when the template is missing, so the test needs
            // this file under the application base directory.
            document.Load(AppDomain.CurrentDomain.BaseDirectory + "Report/P_A4/InterPlanReport.rpt");
            ReportTemplate.ConnectReports(document);
            // LogOnInfo returns a copy, so these values show only if ConnectReports passed them to
            // ApplyLogOnInfo on the single table that Load created.
            ConnectionInfo connectionInfo = document.Database.Tables.Single().LogOnInfo.ConnectionInfo;
            Assert.Equal(DataBaseInfo.Server, connectionInfo.ServerName);
            Assert.Equal("GBMMS", connectionInfo.DatabaseName);
            Assert.Equal("Admin", connectionInfo.UserID);
            Assert.Equal("secret", connectionInfo.Password);
        }
    }
}

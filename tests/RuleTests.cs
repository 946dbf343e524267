/*
 * Each test seeds the new database with only the rows one rule needs, calls a single
 * ReportTemplate method, and checks the preview's grids or its information text. The tests cover
 * the bounds of the stocktaking report's date range and its filter on consumption IDs. They also
 * cover blank printing of a placeholder date, the wording of card state and sex, and the template
 * chosen for an unlisted price-tag style. The remaining tests cover the exception for a missing
 * template file, the printer and paper settings, and which viewer a drill-down fills.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CalmeVik.GBMMS.Common;
using CalmeVik.GBMMS.Facade;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;
using Xunit;

namespace CalmeVik.GBMMS.Windows.Report.Tests
{
    /// <summary>
    /// 报表所依的规则与分支
    /// </summary>
    public class RuleTests : ReportTest
    {
        /// <summary>
        /// 日期范围含首尾两天，不含次日与前一天；只取 P 起的盘点消费
        /// </summary>
        [Fact]
        public void DateBoundsAndStocktakingPrefix()
        {
            Insert("MdcRoom(BarCode, IsUnSell)", "690001", 0);
            Insert("Consumption(ID)", "P001");
            // X001 does not start with P, so its row below is excluded even though its date lies
            // inside the range.
            Insert("Consumption(ID)", "X001");
            // Of the four P001 rows, one falls the day before the range and one the day after, so
            // only counts 2 and 3 remain.
            Insert("Retail(ConsumptionID, BarCode, RetailDate, [Count])", "P001", "690001", "2026-11-30 00:00:00", 1);
            Insert("Retail(ConsumptionID, BarCode, RetailDate, [Count])", "P001", "690001", "2026-12-01 00:00:00", 2);
            Insert("Retail(ConsumptionID, BarCode, RetailDate, [Count])", "P001", "690001", "2026-12-31 00:00:00", 3);
            Insert("Retail(ConsumptionID, BarCode, RetailDate, [Count])", "P001", "690001", "2027-01-01 00:00:00", 4);
            Insert("Retail(ConsumptionID, BarCode, RetailDate, [Count])", "X001", "690001", "2026-12-10 00:00:00", 5);
            ReportTemplate.CheckMdcStorageReport(GBMMS_PaperSize.A4, new DateTime(2026, 12, 1), new DateTime(2026, 12, 31));
            // Retail counts appear negated, 2 and 3 becoming -2 and -3, and sorting removes any
            // dependence on row order.
            string[] counts = Column(Grid(), "CheckCount");
            Array.Sort(counts);
            Assert.Equal(new[] { "-2", "-3" }, counts);
        }

        /// <summary>
        /// 1753-01-01 表示无日期，印为空白：库存清单与其批次子报表
        /// </summary>
        [Fact]
        public void NoDateOf1753PrintsBlank()
        {
            Insert("MdcRoom(BarCode, IsUnSell)", "690001", 0);
            // The effective date is the placeholder value, while the production date is real and
            // must print in year-month-day form.
            Insert("MdcBatch(BarCode, InStorageDate, ProductionDate, EffectiveDate)", "690001", "2026-11-01 00:00:00", "2026-10-01 00:00:00", "1753-01-01 00:00:00");
            ReportTemplate.MdcRoomReport(GBMMS_PaperSize.A4);
            Assert.Equal("", Cell(Grid(), 0, "EffectiveDate"));
            // Passing the viewer skips the progress check, because a drill-down is not a new
            // report run and the list was cleared by the previous Grid call.
            DoubleClick(Grid(ReportTemplate.CurReportViewer));
            // Index 1 is the batch subreport grid that the double-click filled.
            DataGridView batches = Grid(ReportTemplate.CurReportViewer, 1);
            Assert.Equal("", Cell(batches, 0, "EffectiveDate"));
            Assert.Equal("2026-10-01", Cell(batches, 0, "ProductionDate"));
        }

        /// <summary>
        /// 会员卡 CardState 2 为“注销”、其他非 1 的值为“正常”，Sex 非 0 为“男”
        /// </summary>
        [Fact]
        public void CardStateAndSexWording()
        {
            UserLogin.UserID = "001";
            // Both cards have Sex 1. State 0 is a value other than 1, so it reads as normal, and
            // state 2 reads as cancelled.
            Insert("MemberCard(IdentityCard, Sex, CardState)", "110", 1, 2);
            Insert("MemberCard(IdentityCard, Sex, CardState)", "120", 1, 0);
            // With no column list, the four values must match MemberFillCash's columns in order.
            // Both fills fall on the report day at different times, and the assertion expects the
            // cancelled card's row first.
            Insert("MemberFillCash", "110", 100, "2026-12-10 09:30:00", "C001");
            Insert("MemberFillCash", "120", 100, "2026-12-10 10:30:00", "C001");
            ReportTemplate.MemberFillCashReport(GBMMS_PaperSize.A4, new DateTime(2026, 12, 10));
            DataGridView grid = Grid();
            Assert.Equal(new[] { "注销", "正常" }, Column(grid, "Card_State"));
            Assert.Equal(new[] { "男", "男" }, Column(grid, "Sex"));
        }

        /// <summary>
        /// 未列出的价格牌样式用默认模板
        /// </summary>
        [Fact]
        public void UnknownPriceTagStyleUsesDefaultTemplate()
        {
            // The style passed is not one the method lists, so it must fall back to the default
            // template.
            ReportTemplate.MdcChsPriceTagReport(GBMMS_PaperSize.A4, "中药价格牌", "样式九");
            // Grid is called only to check the progress of the report that just opened.
            Grid();
            Assert.Contains("PriceTag\\MdcChsPriceTagReport.rpt", Information);
        }

        /// <summary>
        /// 模板文件不存在时 Load 抛出异常，报表不显示
        /// </summary>
        [Fact]
        public void MissingTemplateThrowsFromLoad()
        {
            string template = AppDomain.CurrentDomain.BaseDirectory + "Report/P_A4/InterChsPlanReport.rpt";
            // The rename makes Load fail. The finally block restores the template even if the
            // assertion fails, so later tests still find it.
            File.Move(template, template + ".bak");
            try
            {
                // No Grid call follows, because the exception stops the report before any viewer
                // is shown.
                Assert.Throws<FileNotFoundException>(() => ReportTemplate.InterChsPlanReport(GBMMS_PaperSize.A4));
            }
            finally
            {
                File.Move(template + ".bak", template);
            }
        }

        /// <summary>
        /// 选定的打印机设置打印机与纸张，“默认打印机”保留模板的设置
        /// </summary>
        [Fact]
        public void ChosenPrinterSetsPrinterAndPaper()
        {
            ReportTemplate.MdcMaintenanceReport(GBMMS_PaperSize.A4, new DateTime(2026, 12, 1), new DateTime(2026, 12, 31));
            Grid();
            Assert.DoesNotContain("打印机:", Information);
            // Both static settings are read on the next report call, not by the viewer that is
            // already open.
            SysDispositionFCD.ReportPrinter = "财务室打印机";
            // The raw kind only has to reappear unchanged in the information text.
            SysDispositionFCD.A4_RawKind = 9;
            ReportTemplate.MdcMaintenanceReport(GBMMS_PaperSize.A4, new DateTime(2026, 12, 1), new DateTime(2026, 12, 31));
            Grid();
            Assert.Contains("打印机: 财务室打印机, 纸张: 9", Information);
        }

        /// <summary>
        /// 钻取填的是被双击的库存清单的子报表，即使之后又打开了别的报表
        /// </summary>
        [Fact]
        public void DrillDownFillsTheViewerDrilledInto()
        {
            // One item with one batch is placed in each of the two stock lists, so each drill-down
            // must show exactly its own row.
            Insert("MdcRoom(BarCode, IsUnSell)", "690001", 0);
            Insert("MdcBatch(BarCode, InStorageDate, [Count])", "690001", "2026-11-01 00:00:00", 10);
            Insert("MdcChsRoom(ID, IsUnSell)", "Z01", 0);
            Insert("MdcChsBatch(ID, InStorageDate, [Count])", "Z01", "2026-11-01 00:00:00", 100);
            ReportTemplate.MdcRoomReport(GBMMS_PaperSize.A4);
            // CurReportViewer always follows the latest report, so each list's viewer is saved
            // before the next report opens.
            CrystalReportViewer stockList = ReportTemplate.CurReportViewer;
            Grid();
            ReportTemplate.MdcChsRoomReport(GBMMS_PaperSize.A4);
            CrystalReportViewer chsStockList = ReportTemplate.CurReportViewer;
            Grid();
            // A third report is opened so that CurReportViewer points at neither list when they
            // are double-clicked.
            ReportTemplate.InterPlanReport(GBMMS_PaperSize.A4);
            Grid();
            DoubleClick(Grid(stockList));
            DoubleClick(Grid(chsStockList));
            Assert.Equal(new[] { "690001" }, Column(Grid(stockList, 1), "BarCode"));
            Assert.Equal(new[] { "Z01" }, Column(Grid(chsStockList, 1), "ID"));
            // The latest report's subreport still has no data source, which shows the drill-downs
            // did not write into the current viewer.
            Assert.Null(((ReportDocument)ReportTemplate.CurReportViewer.ReportSource).Subreports[0].DataSource);
        }
    }
}
